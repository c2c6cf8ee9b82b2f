/// <summary>
/// The states a conveyor can take; Idle, being zero, is the default value.
/// </summary>
public enum ConveyorState
{
	Idle,
	Moving,
	Loading,
	Returning,
	Unloading
}
