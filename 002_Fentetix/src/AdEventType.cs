/// <summary>
/// Stages an ad reports: shown, opened, closed, completed or failed.
/// </summary>
public enum AdEventType
{
	Show,
	Opened,
	Closed,
	Completed,
	Failure
}
