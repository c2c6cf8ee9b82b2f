/// <summary>
/// Origins of wearable stat modifiers.
/// </summary>
public enum WearableSource
{
	EmployeeOutfit,
	EmployeeSetBonus,
	RANDOM
}
