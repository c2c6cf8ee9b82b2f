/// <summary>
/// The map's continents; North, being zero, is the default value.
/// </summary>
public enum MapContinent
{
	North,
	Mid,
	South,
	Island
}
