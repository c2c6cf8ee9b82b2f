/// <summary>
/// Every value needs spine skins named Gender_Skin.
/// </summary>
public enum CharacterGender
{
	Male,
	Female
}
