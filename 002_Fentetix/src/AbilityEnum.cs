/// <summary>
/// Captain abilities. Names are sprite names (AbilityIcons) and ABILITY/ terms.
/// </summary>
public enum AbilityEnum
{
	none,
	ultra_boost,
	unleash_boutique,
	instant_ordering
}
