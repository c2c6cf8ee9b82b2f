/// <summary>
/// Parts of the shop that a skin restyles.
/// </summary>
public enum ShopSkinTarget
{
	CashRegister,
	CoffeeMachine,
	FloorTile,
	FloorTile2,
	BackWall,
	Chairs,
	CounterBottomLeft,
	CounterDrip,
	CounterEnd,
	CounterMiddle,
	CounterPickup,
	CounterTopLeft,
	CounterWall,
	EntryCarpet,
	LaneNumberColor,
	LaneNumberHolder,
	Painting,
	TunnelBottom,
	TunnelMask,
	TunnelTop,
	Window
}
