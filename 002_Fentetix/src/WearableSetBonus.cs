/*
 * Asset singleton that indexes setBonusList by set type during OnInit; GetSetBonus returns the
 * match or null.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "ScriptableObject/WearableSetBonus", fileName = "WearableSetBonus")]
public class WearableSetBonus : Fentetix.ScriptableSingleton<WearableSetBonus>
{
    public SetBonus[] setBonusList;

    private Dictionary<SetType, SetBonus> m_setBonusDict = new Dictionary<SetType, SetBonus>();

    protected override void OnInit()
    {
        base.OnInit();

        for (int i = 0; i < setBonusList.Length; i++)
        {
            // Dictionary.Add throws on a repeated setType, so each set type may appear only once
            // in the list.
            m_setBonusDict.Add(setBonusList[i].setType, setBonusList[i]);
        }
    }

    public SetBonus GetSetBonus(SetType st)
    {
        if (m_setBonusDict.ContainsKey(st))
        {
            return m_setBonusDict[st];
        }

        return null;
    }

}
