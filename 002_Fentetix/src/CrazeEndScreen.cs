/*
 * Shows the results of a craze event from CrazeManager's end result and credits the rewards when
 * the screen is destroyed. Moon bits equal people caught times craze_bits_per_catch, plus
 * craze_bit_boost_reward once the catch threshold is reached. Example: 12 caught, 5 per catch,
 * threshold 10 and boost 20 gives 60 + 20 = 80, and the bar is full. With 6 caught the screen
 * shows 30 bits, a red "0" bonus and a bar at 0.6. Five resource types are also recorded, each
 * defaulting to 0. OnDestroy passes every entry in the dictionary, moon bits included, to
 * CurrencyManager.Earn under the "craze" source.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CrazeEndScreen : UIScreenManager.UIScreen
{
    public TextMeshProUGUI peopleCount;
    public TextMeshProUGUI moonBitCount;
    public TextMeshProUGUI rewardCount;

    public TextMeshProUGUI peopleBoostText;
    public Image boostBarFill;

    public ChestAnimationItem[] resourceItems;

    private Dictionary<ResourceType, int> m_rewardedResources = new Dictionary<ResourceType, int>();

    public override void Show()
    {
        base.Show();
        peopleCount.text = SingletonBehaviour<CrazeManager>.Instance.CrazeEventEndResultInstance.PeopleCaught.ToString();
        moonBitCount.text = (SingletonBehaviour<CrazeManager>.Instance.CrazeEventEndResultInstance.PeopleCaught * GameBalance.Instance.craze_bits_per_catch).ToString();

        // The threshold is inclusive: catching exactly craze_num_ppl_to_catch earns the bonus.
        bool receivedMoonBits = SingletonBehaviour<CrazeManager>.Instance.CrazeEventEndResultInstance.PeopleCaught >= GameBalance.Instance.craze_num_ppl_to_catch;
        rewardCount.text = receivedMoonBits ? GameBalance.Instance.craze_bit_boost_reward.ToString() : "0";
        rewardCount.color = receivedMoonBits ? Color.white : Color.red;

        // Clamp01 keeps the bar full when the catch count passes the threshold.
        float clampedProgress = Mathf.Clamp01(SingletonBehaviour<CrazeManager>.Instance.CrazeEventEndResultInstance.PeopleCaught * 1.0f / (GameBalance.Instance.craze_num_ppl_to_catch * 1.0f));
        boostBarFill.fillAmount = clampedProgress;

        peopleBoostText.text = GameBalance.Instance.craze_num_ppl_to_catch.ToString();
        peopleBoostText.color = receivedMoonBits ? Color.white : Color.red;

        List<ResourceType> resourcesToShow = new List<ResourceType>(){
            ResourceType.briefcase, ResourceType.bow, ResourceType.scarf, ResourceType.cape, ResourceType.jetpack };

        int totalMoonbitCounts = SingletonBehaviour<CrazeManager>.Instance.CrazeEventEndResultInstance.PeopleCaught * GameBalance.Instance.craze_bits_per_catch + (receivedMoonBits ? GameBalance.Instance.craze_bit_boost_reward : 0);
        // This total must match the text above, since it is the amount actually credited.
        m_rewardedResources[ResourceType.moonbit] = totalMoonbitCounts;


        var randomizedDefaultResources = resourcesToShow.OrderBy(x => Random.value > 0.5 ? 1 : -1);
        foreach (ResourceType type in randomizedDefaultResources)
        {
            // Types absent from the event results stay at 0 but are still shown and passed to
            // Earn.
            m_rewardedResources[type] = 0;
            if (SingletonBehaviour<CrazeManager>.Instance.CrazeEventEndResultInstance.ResourceTypeResults.ContainsKey(type))
            {
                m_rewardedResources[type] = SingletonBehaviour<CrazeManager>.Instance.CrazeEventEndResultInstance.ResourceTypeResults[type];
            }
        }

        // Types beyond the number of resourceItems are not displayed, but OnDestroy still credits
        // them.
        for (int i = 0; i < resourcesToShow.Count; ++i)
        {
            if (i >= resourceItems.Length)
            {
                break;
            }
            resourceItems[i].DisplayResource(resourcesToShow[i], m_rewardedResources[resourcesToShow[i]], string.Empty);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Earning happens only on destroy, so a screen that is never destroyed grants nothing.
        foreach (KeyValuePair<ResourceType, int> rewardedResource in m_rewardedResources)
        {
            CurrencyManager.Earn(rewardedResource.Key, rewardedResource.Value, "craze");
        }
    }
}
