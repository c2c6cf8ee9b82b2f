/*
 * Serializable boost for one set type; boostStat resolves its stat through boostStatHolder on
 * every read.
 */
using System;
using UnityEngine;

[Serializable]
public class SetBonus
{
    public SetType setType;
    public float boostAmount;
    public StatHolder boostStatHolder;

    public Stat boostStat
    {
        get
        {
            return boostStatHolder.GetStat();
        }
    }
}
