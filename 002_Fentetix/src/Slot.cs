/// <summary>
/// Wearable slots. head..foot are 0..3 (tab and sprite indexes rely on it); names are resource folder names.
/// </summary>
public enum Slot
{
	head,
	torso,
	leg,
	foot,
	hair
}
