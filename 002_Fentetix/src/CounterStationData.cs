/*
 * Station model owned by a counter row. Tier and automation come from the parent row when one is
 * set. Level comes from the shop's cashierLevel when the type is Cashier, and from the base value
 * otherwise.
 */
using System;

[Serializable]
public class CounterStationData : BaseModel
{
    private CounterData m_parent;

    public CounterStationData(CounterData p_parent)
    {
        m_parent = p_parent;
    }

    public override int level
    {
        get
        {
            if(stationType == StationType.Cashier)
            {
                return SaveData.CurrentShop.cashierLevel;
            }
            return base.level;
        }
        set
        {
            base.level = value;
        }
    }

    public override bool isAutomated
    {
        get
        {
            if (m_parent != null)
            {
                return m_parent.isAutomated;
            }

            return base.isAutomated;
        }
        // Writes are ignored; automation is switched on the parent row instead.
        set { }
    }

    public override int tier
    {
        get
        {
            if (m_parent != null)
            {
                return m_parent.tier;
            }

            return base.tier;
        }
    }

    public double ProcessingAmount = 0;
}
