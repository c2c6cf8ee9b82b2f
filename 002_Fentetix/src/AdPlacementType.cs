/// <summary>
/// Kinds of ad placement: a rewarded video or an interstitial.
/// </summary>
public enum AdPlacementType
{
	RewardedVideo,
	Interstitial
}
