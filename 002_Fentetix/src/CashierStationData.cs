/// <summary>
/// A counter station whose level always reads the shop's cashierLevel and discards assignments.
/// </summary>
public class CashierStationData : CounterStationData
{
    public CashierStationData(CounterData parent) : base(parent)
    {

    }

    public override int level
    {
        get
        {
            return SaveData.CurrentShop.cashierLevel;
        }
        set
        {
        }
    }
}
