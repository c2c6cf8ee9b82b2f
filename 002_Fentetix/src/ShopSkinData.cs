/*
 * Editor-created skin asset bundling the sprites, lobby prefab, music name and outfits for one
 * shop skin; unlike the singleton assets, any number can exist. GetSprite looks up one of the
 * single-sprite fields from a ShopSkinTarget value. coffeeSprites, lobbyPrefab, musicString,
 * ShopOutfits and laneNumberTextColor have no GetSprite target and are read as fields directly.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentetix;


[CreateAssetMenu(menuName = "ScriptableObject/ShopSkinData", fileName = "ShopSkinData")]
public class ShopSkinData : ScriptableObject
{
    public GameObject lobbyPrefab;
    /// <summary>
    /// An array, so it cannot be reached through GetSprite.
    /// </summary>
    public Sprite[] coffeeSprites;
    public Sprite floorTileSprite;
    /// <summary>
    /// Second floor tile, reached through ShopSkinTarget.FloorTile2.
    /// </summary>
    public Sprite floorTileSprite2;
    public Sprite cashRegisterSprite;
    public Sprite coffeeMachineSprite;
    public string musicString;
    public List<OutfitParameter> ShopOutfits;

    public Sprite CounterBottomLeft;
    public Sprite CounterTopLeft;
    public Sprite CounterEnd;
    public Sprite CounterMiddle;
    public Sprite CounterDrip;
    public Sprite CounterPickup;
    public Sprite TunnelBottom;
    public Sprite TunnelTop;
    public Sprite TunnelMask;
    public Sprite Window;
    public Sprite Painting;
    public Sprite Backwall;
    public Sprite Chairs;
    public Sprite EntryCarpet;
    public Sprite CounterWall;
    public Sprite LaneNumerHolder;
    /// <summary>
    /// Defaults to white when a new asset is created.
    /// </summary>
    public Color laneNumberTextColor = Color.white;

    /// <summary>
    /// Each case returns the field with the matching name, except that
    /// ShopSkinTarget.LaneNumberHolder maps to the LaneNumerHolder field. A target with no case
    /// returns null, as does a case whose sprite is left unassigned in the asset.
    /// </summary>
    public Sprite GetSprite(ShopSkinTarget target)
    {
        Sprite sprite = null;
        switch (target)
        {
            case ShopSkinTarget.CashRegister:
                sprite = this.cashRegisterSprite;
                break;
            case ShopSkinTarget.CoffeeMachine:
                sprite = this.coffeeMachineSprite;
                break;
            case ShopSkinTarget.FloorTile:
                sprite = this.floorTileSprite;
                break;
            case ShopSkinTarget.FloorTile2:
                sprite = this.floorTileSprite2;
                break;
            case ShopSkinTarget.BackWall:
                sprite = this.Backwall;
                break;
            case ShopSkinTarget.Chairs:
                sprite = this.Chairs;
                break;
            case ShopSkinTarget.CounterBottomLeft:
                sprite = this.CounterBottomLeft;
                break;
            case ShopSkinTarget.CounterDrip:
                sprite = this.CounterDrip;
                break;
            case ShopSkinTarget.CounterEnd:
                sprite = this.CounterEnd;
                break;
            case ShopSkinTarget.CounterMiddle:
                sprite = this.CounterMiddle;
                break;
            case ShopSkinTarget.CounterPickup:
                sprite = this.CounterPickup;
                break;
            case ShopSkinTarget.CounterTopLeft:
                sprite = this.CounterTopLeft;
                break;
            case ShopSkinTarget.TunnelBottom:
                sprite = this.TunnelBottom;
                break;
            case ShopSkinTarget.TunnelTop:
                sprite = this.TunnelTop;
                break;
            case ShopSkinTarget.TunnelMask:
                sprite = this.TunnelMask;
                break;
            case ShopSkinTarget.Painting:
                sprite = this.Painting;
                break;
            case ShopSkinTarget.Window:
                sprite = this.Window;
                break;
            case ShopSkinTarget.EntryCarpet:
                sprite = this.EntryCarpet;
                break;
            case ShopSkinTarget.CounterWall:
                sprite = this.CounterWall;
                break;
            case ShopSkinTarget.LaneNumberHolder:
                sprite = this.LaneNumerHolder;
                break;
        }

        return sprite;
    }
}
