/*
 * Writes one label row into statText and boostNameText in one of three forms: a percentage stat,
 * an ability with its icon and localized description, or an item's set bonus.
 */
using I2.Loc;

using UnityEngine;
using UnityEngine.UI;

using TMPro;


public class DresserStatRowItemView : MonoBehaviour
{
    public GameObject statValueRoot;
    public TextMeshProUGUI statText;

    public TextMeshProUGUI boostNameText;
    public CanvasGroup fadeGroup;
    public Image abilityIcon;
    
    /// <summary>
    /// Values are fractions shown as percentages: val 0.25 with nextLevelBoost 0.5 gives "+25%
    /// (+25%) ". A nextLevelBoost of zero or less, including the default -1, leaves out the
    /// bracket.
    /// </summary>
    public void SetAsStat(Stat stat, float val, float nextLevelBoost = -1f)
    {
        string nextStatText = string.Empty;
        if (nextLevelBoost > 0f)
        {
            nextStatText = " (+" + ((nextLevelBoost - val) * 100f) + "%) ";
        }
        statText.text = "+" + val * 100f + "%" + nextStatText;
        boostNameText.text = ScriptLocalization.Get("STAT/" + stat);
        statValueRoot.SetActive(true);
    }

    public void SetAsAbility(WearableData wData)
    {
    }
    
    public void SetAsAbility(AbilityEnum abilityEnum)
    {
        // The ability name is wrapped in TextMeshPro size and colour tags, using the legendary
        // rarity colour.
        statText.text = "<size=24><#" + ColorConstants.GetHexForRarity(Rarity.legendary) + ">" + Localizer.GetLocalString(abilityEnum);
        boostNameText.text = ScriptLocalization.Get(Localizer.GetTermKey(abilityEnum) + "_desc");
        
        // The icon is optional on the prefab, and rows without one skip it.
        if (null != abilityIcon)
        {
            abilityIcon.sprite = AbilityManager.GetAbilityIcon(abilityEnum);
        }
    }

    public void SetAsSetBonus(WearableData wData)
    {
        SetBonus sb = WearableSetBonus.Instance.GetSetBonus(wData.set);
        // When the item's set has no bonus, both texts keep whatever they showed before.
        if (sb != null)
        {
            statText.text = ScriptLocalization.Get("COMMON/SETBONUS");
            boostNameText.text = "+" + sb.boostAmount * 100f + "% " + ScriptLocalization.Get("STAT/" + sb.boostStat);
        }
    }
}
