/*
 * Shows which upgrades of one station the player can afford with the current shop currency. While
 * enabled, it refreshes whenever money changes. It toggles three icons for 1, 10 and 50 upgrades,
 * plus a shine effect tied to the first. Costs come from ValueConstants, using the level read for
 * the station type.
 */
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradeAvailabilityPip : MonoBehaviour
{
	public Image icon;
	public Image iconMid;
	public Image iconHigh;

	public StationType stationType;
	public UIShiny shineComponent;

	public int tier = 1;

	private void OnEnable()
	{
		// Removing the handler before adding it keeps exactly one subscription, even if OnEnable
		// runs twice without an OnDisable.
		CurrencyManager.OnMoneyChange -= UpdateView;
		CurrencyManager.OnMoneyChange += UpdateView;

		UpdateView();
	}

	private void OnDisable()
	{
		CurrencyManager.OnMoneyChange -= UpdateView;
	}

	private void UpdateView()
	{
		double currency = SaveData.Instance.currShopCurrency;

		bool enableShine = currency >= CostForAmount(1);
		CheckToggleImage(icon, currency >= CostForAmount(1));
		CheckToggleImage(iconMid, currency >= CostForAmount(10));
		CheckToggleImage(iconHigh, currency >= CostForAmount(50));
		
		// The shine sweep restarts only when its state flips, not on every money change.
		if (shineComponent.enabled != enableShine)
        {
			// Reset time for pretty sparkle
			shineComponent.enabled = enableShine;
			shineComponent.location = 0.0f;
        }
	}

	private double CostForAmount(int amt)
	{
		int level = 0;
		switch (stationType)
		{
			case StationType.Cashier:
				level = SaveData.CurrentShop.cashierLevel;
				break;

			case StationType.Coffee:
				// Here tier is 1-based; a tier outside the station list, or a station type not
				// listed, leaves level at 0.
				if (tier - 1 >= 0 && tier - 1 < SaveData.CurrentShop.stations.Count)
					level = SaveData.CurrentShop.stations[tier - 1].coffeeMachineData.level;
				break;

			case StationType.Collector:
				level = SaveData.CurrentShop.conveyor.level;
				break;
		}

		return ValueConstants.GetUpgradeCost(tier, level, amt, stationType);
	}

	private int NumUpgradeAvailable()
	{
		int level = 0;
		switch (stationType)
		{
			case StationType.Cashier:
				level = SaveData.CurrentShop.cashierLevel;
				break;

			case StationType.Coffee:
				if (tier - 1 >= 0 && tier - 1 < SaveData.CurrentShop.stations.Count)
					level = SaveData.CurrentShop.stations[tier - 1].coffeeMachineData.level;
				break;

			case StationType.Collector:
				level = SaveData.CurrentShop.conveyor.level;
				break;
		}

		return ValueConstants.GetMaxAffordable(SaveData.Instance.currShopCurrency, tier, level, stationType);
	}

	private void CheckToggleImage(Image img, bool enable)
	{
		// The image is written only when its state changes.
		if (img.enabled != enable)
		{
			img.enabled = enable;
		}
	}
}
