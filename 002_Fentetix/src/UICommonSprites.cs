/*
 * Asset singleton holding shared UI sprites, with lookups from prestige levels, drink indices,
 * resource types, chest sizes, rarities, and currency strings. Most lookups return null for
 * unmatched values. Prestige instead falls back to the first icon, and drinks fall back to the
 * default coffee sprite. GetSpriteForStringType first tries the string as a ResourceType name and
 * then as a currency name, so callers can pass either kind of identifier.
 */
using UnityEngine;
using Fentetix;

[CreateAssetMenu(menuName = "ScriptableObject/UICommonSprites")]
public class UICommonSprites : ScriptableSingleton<UICommonSprites>
{
    public Sprite defaultCoffeeSprite; //if no skins

    public Sprite heartSprite;
    public Sprite idleCashSprite;
    public Sprite cashSprite;
    public Sprite moonBitSprite;
    public Sprite moonGemSprite;

    public Sprite blueprintSprite;
    public Sprite briefcaseResource;
    public Sprite bowResource;
    public Sprite scarfResource;
    public Sprite capeResource;
    public Sprite jetpackResource;
    public Sprite goldtokenReource;
    public Sprite silvertokenReource;

    public Sprite boostSurgeSprite;

    public Sprite bitChestSprite;
    public Sprite smallChestSprite;
    public Sprite medChestSprite;
    public Sprite largeChestSprite;

    public Sprite clothCommonSprite;
    public Sprite clothRareSprite;
    public Sprite clothEpicSprite;
    public Sprite clothLegendarySprite;

    public Sprite cardCommonSprite;
    public Sprite cardRareSprite;
    public Sprite cardEpicSprite;
    public Sprite cardLegendarySprite;

    public Sprite prestige1;
    public Sprite prestige2;
    public Sprite prestige3;
    public Sprite prestige4;
    public Sprite prestige5;

	public Sprite continent1Currency;
	public Sprite continent2Currency;
	public Sprite testEventCurrency;

	/// <summary>
	/// Any level outside 1 to 5, including 0, returns prestige1.
	/// </summary>
	public Sprite GetPrestigeIcon(int level)
    {
        switch (level)
        {
            case 1:
                return prestige1;

            case 2:
                return prestige2;

            case 3:
                return prestige3;

            case 4:
                return prestige4;

            case 5:
                return prestige5;

            default:
                return prestige1;
        }
    }

    public Sprite GetDrinkSprite(int index = 0)
    {
        // A missing skin or one with no coffee sprites uses the default, which also keeps the
        // modulo below from dividing by zero.
        if (ShopSkinManager.currSkin == null || ShopSkinManager.currSkin.coffeeSprites.Length == 0)
            return defaultCoffeeSprite;

        // Wraps the index around the skin's sprites: index 7 with 3 sprites picks sprite 1.
        int coffeeIndex = index % ShopSkinManager.currSkin.coffeeSprites.Length;

        return ShopSkinManager.currSkin.coffeeSprites[coffeeIndex];
    }

    /// <summary>
    /// Ten resource types have sprites; any other ResourceType value returns null.
    /// </summary>
    public Sprite this[ResourceType rt]
    {
        get
        {
            Sprite returnSprite = null;
            switch (rt)
            {
                case ResourceType.blueprint:
                    returnSprite = blueprintSprite;
                    break;
                case ResourceType.bow:
                    returnSprite = bowResource;
                    break;
                case ResourceType.briefcase:
                    returnSprite = briefcaseResource;
                    break;
                case ResourceType.cape:
                    returnSprite = capeResource;
                    break;
                case ResourceType.jetpack:
                    returnSprite = jetpackResource;
                    break;
                case ResourceType.moonbit:
                    returnSprite = moonBitSprite;
                    break;
                case ResourceType.moongem:
                    returnSprite = moonGemSprite;
                    break;
                case ResourceType.scarf:
                    returnSprite = scarfResource;
                    break;
                case ResourceType.goldenmoontoken:
                    returnSprite = goldtokenReource;
                    break;
                case ResourceType.silvermoontoken:
                    returnSprite = silvertokenReource;
                    break;
            }
            return returnSprite;
        }
    }

    public Sprite this[ChestSize cs]
    {
        get
        {
            Sprite returnSprite = null;
            switch (cs)
            {
                // Both Bit variants share one sprite; unlisted sizes return null.
                case ChestSize.Bit:
                case ChestSize.BitFTE:
                    returnSprite = bitChestSprite;
                    break;
                case ChestSize.Small:
                    returnSprite = smallChestSprite;
                    break;
                case ChestSize.Medium:
                    returnSprite = medChestSprite;
                    break;
                case ChestSize.Large:
                    returnSprite = largeChestSprite;
                    break;
                default:
                    break;
            }
            return returnSprite;
        }
    }

    /// <summary>
    /// Rarities outside the four listed return null.
    /// </summary>
    public Sprite GetCardSpriteForRarity(Rarity r)
    {
        Sprite returnSprite = null;

        switch (r)
        {
            case Rarity.common:
                returnSprite = cardCommonSprite;
                break;
            case Rarity.rare:
                returnSprite = cardRareSprite;
                break;
            case Rarity.epic:
                returnSprite = cardEpicSprite;
                break;
            case Rarity.legendary:
                returnSprite = cardLegendarySprite;
                break;
            default:
                break;
        }

        return returnSprite;
    }

	/// <summary>
	/// Exact, case-sensitive match; an unknown or null string returns null.
	/// </summary>
	public Sprite GetSpriteForCurrencyType(string currency)
	{
		Sprite returnSprite = null;

		switch (currency)
		{
			case "continent1":
				returnSprite = continent1Currency;
				break;
			case "continent2":
				returnSprite = continent2Currency;
				break;
			case "testEvent":
				returnSprite = testEventCurrency;
				break;
			default:
				break;
		}

		return returnSprite;
	}

	public Sprite GetSpriteForStringType(string resourceType)
	{
		Sprite returnSprite = null;

		// IsDefined matches enum names exactly and case-sensitively, so "moonbit" gives
		// moonBitSprite and any other string goes to the currency lookup.
		if (System.Enum.IsDefined(typeof(ResourceType), resourceType))
		{ 
			ResourceType typeToSpawn = (ResourceType)System.Enum.Parse(typeof(ResourceType), resourceType);
			returnSprite = this[typeToSpawn];
		}
		else
		{
			returnSprite = GetSpriteForCurrencyType(resourceType);
		}

		return returnSprite;
	}

	/// <summary>
	/// Same mapping shape as the card lookup; unlisted rarities return null.
	/// </summary>
	public Sprite GetClothSpriteForRarity(Rarity r)
    {
        Sprite returnSprite = null;

        switch (r)
        {
            case Rarity.common:
                returnSprite = clothCommonSprite;
                break;
            case Rarity.rare:
                returnSprite = clothRareSprite;
                break;
            case Rarity.epic:
                returnSprite = clothEpicSprite;
                break;
            case Rarity.legendary:
                returnSprite = clothLegendarySprite;
                break;
            default:
                break;
        }

        return returnSprite;
    }
}
