/// <summary>
/// The parameter object of the "UpdateUserStatData" cloud script (GameLogic.UpdateUserStats): app
/// version, platform and valid IAP count, serialized by their property names.
/// </summary>
public class dm<T1, T2, T3>
{
	public T1 appVersion { get; private set; }
	public T2 platform { get; private set; }
	public T3 iapsPurchasedValid { get; private set; }

	public dm(T1 appVersion, T2 platform, T3 iapsPurchasedValid)
	{
		this.appVersion = appVersion;
		this.platform = platform;
		this.iapsPurchasedValid = iapsPurchasedValid;
	}
}
