/// <summary>
/// Origin of captain stat modifiers.
/// </summary>
public enum CaptainSource
{
	Captain
}
