/// <summary>
/// Lists the four station kinds: cashier, coffee, collector and fryer.
/// </summary>
public enum StationType
{
	Cashier,
	Coffee,
	Collector,
	Fryer
}
