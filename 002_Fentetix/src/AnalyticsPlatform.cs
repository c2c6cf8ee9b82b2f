/// <summary>
/// Analytics services named in the game: Amplitude, Facebook and Firebase.
/// </summary>
public enum AnalyticsPlatform
{
	Amplitude,
	Facebook,
	Firebase
}
