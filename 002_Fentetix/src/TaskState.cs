/// <summary>
/// Three task states, ordered from idle through in progress to complete.
/// </summary>
public enum TaskState
{
	Idle,
	InProgress,
	Complete
}
