/// <summary>
/// The states a hand can take; Idle, being zero, is the default value.
/// </summary>
public enum HandState
{
	Idle,
	Moving,
	Returning,
	Unloading
}
