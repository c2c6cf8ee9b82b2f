/*
 * Fills a two-column stat panel. The left column lists stat bonuses, either the equipped totals
 * from PlayerOutfitManager or a caller's override dictionary, with an optional next-level value
 * per stat. The right column shows the worn set bonus, or a caller's ability list instead. Row
 * views are created on the first UpdateView from the templates and then reused, and unused rows
 * are hidden. After filling, the left layout is rebuilt, and nothingEquippedInfo shows when no
 * left row and no set bonus title is visible.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class DresserStatAreaView : MonoBehaviour
{
    public DresserStatRowItemView statLineTemplate;
    public DresserStatRowItemView rightSideTemplate;

    public RectTransform leftSectionParent;
    public RectTransform rightSectionParent;

    public GameObject setBonusTitleRoot;
    public GameObject nothingEquippedInfo;

    /// <summary>
    /// Row capacity of each column; both arrays get this length, so stats or abilities past it are
    /// not shown. It must be at least 1, because left index 0 is the template itself.
    /// </summary>
    public int maxSupportedStatsLeftCol;
    protected DresserStatRowItemView[] m_leftViewInstances;
    protected DresserStatRowItemView[] m_rightViewInstances;
    
    public void UpdateView(Dictionary<Stat, float> overrideDict = null, Dictionary<Stat, float> nextLevelDict = null, List<AbilityEnum> overrideAbilities = null)
    {
        if (m_leftViewInstances == null)
        {
            InitViewInstances();
        }

        Dictionary<Stat, float> dict = PlayerOutfitManager.GetEquippedStats();
        if (overrideDict != null)
        {
            dict = overrideDict;
        }
        
        // Filled rows are capped at the array length. For example, 7 stats with 5 rows fill rows
        // 0-4 and skip the rest, while i still counts to 7.
        int maxItemsLeftSide = dict.Count;
        if (maxItemsLeftSide > m_leftViewInstances.Length)
        {
            maxItemsLeftSide = m_leftViewInstances.Length;
        }

        int i = 0;
        // Rows follow the dictionary's enumeration order.
        foreach (var entry in dict)
        {
            if (i < maxItemsLeftSide)
            {
                m_leftViewInstances[i].gameObject.SetActive(true);

                // A next-level value is passed only for stats found in nextLevelDict; other stats
                // show just their current value.
                if (nextLevelDict != null && nextLevelDict.ContainsKey(entry.Key))
                {
                    m_leftViewInstances[i].SetAsStat(entry.Key, entry.Value, nextLevelDict[entry.Key]);
                }
                else
                {
                    m_leftViewInstances[i].SetAsStat(entry.Key, entry.Value);
                }
            }

            i++;
        }

        // Disable stray list elements
        while (i < m_leftViewInstances.Length)
        {
            // Hides the rows from the stat count to the end. When there are more stats than rows,
            // i is already past the end, so nothing is hidden.
            m_leftViewInstances[i++].gameObject.SetActive(false);
        }
        
        // right Side
        if (overrideAbilities == null)
        {
            // Without override abilities, row 0 shows the bonus of the employee set being worn, if
            // that set has one.
            SetBonus sb = WearableSetBonus.Instance.GetSetBonus(PlayerOutfitManager.GetWornSetType(WearableSource.EmployeeSetBonus));
            if (sb != null)
            {
                m_rightViewInstances[0].SetAsStat(sb.boostStat, sb.boostAmount);
                m_rightViewInstances[0].gameObject.SetActive(true);
            }

            // Row 0 stays visible only when a set bonus exists; every row from startIndex on is
            // hidden.
            int startIndex = (sb == null ? 0 : 1);
            for (i = startIndex; i < m_rightViewInstances.Length; i++)
            {
                m_rightViewInstances[i].gameObject.SetActive(false);
            }

            setBonusTitleRoot.SetActive(!(null == sb));
        }
        else
        {
            // Each ability goes into the row with the same index while rows remain. Entries equal
            // to none are filled but hidden, and the set bonus title keeps its previous state.
            for (i = 0; i < overrideAbilities.Count; i++)
            {
                if (i < m_rightViewInstances.Length)
                {
                    m_rightViewInstances[i].SetAsAbility(overrideAbilities[i]);
                    m_rightViewInstances[i].gameObject.SetActive(overrideAbilities[i] != AbilityEnum.none);
                }
            }

            // i continues from the ability count, hiding the rows after the last ability; with
            // more abilities than rows, nothing is hidden.
            for (; i < m_rightViewInstances.Length; i++)
            {
                m_rightViewInstances[i].gameObject.SetActive(false);
            }
        }
        
        // Only the left section's layout is rebuilt immediately.
        LayoutRebuilder.ForceRebuildLayoutImmediate(leftSectionParent);

        bool anyStatsShown = false;
        for (i=0; i < m_leftViewInstances.Length; i++)
        {
            if (m_leftViewInstances[i].gameObject.activeSelf)
            {
                anyStatsShown = true;
            }
        }

        // A visible set bonus title also counts as shown content, which keeps the nothing-equipped
        // notice hidden.
        anyStatsShown = anyStatsShown || setBonusTitleRoot.activeSelf;

        if (nothingEquippedInfo != null)
        {
            nothingEquippedInfo.SetActive(anyStatsShown == false);
        }
    }

    private void InitViewInstances()
    {
        m_leftViewInstances = new DresserStatRowItemView[maxSupportedStatsLeftCol];
        // The template becomes left row 0, so only maxSupportedStatsLeftCol - 1 clones are made
        // for the left column. The right column gets a full set of clones, from rightSideTemplate
        // when assigned and from statLineTemplate otherwise.
        m_leftViewInstances[0] = statLineTemplate;
        for (int i = 1; i < maxSupportedStatsLeftCol; i++)
        {
            m_leftViewInstances[i] = GameObject.Instantiate(statLineTemplate, leftSectionParent.transform);
        }

        DresserStatRowItemView tmpl = (null == rightSideTemplate ? statLineTemplate : rightSideTemplate);
        m_rightViewInstances = new DresserStatRowItemView[maxSupportedStatsLeftCol];
        for (int i = 0; i < maxSupportedStatsLeftCol; i++)
        {
            m_rightViewInstances[i] = GameObject.Instantiate(tmpl, rightSectionParent.transform);
        }
    }
}
