/*
 * Drives the call-to-action markers on the main GUI. Once started, a timer repeatedly runs a pass
 * that recomputes each marker's state from save data, balance data and manager lists, then pushes
 * it to the matching MainGUI element. Every check starts from Disabled and only raises the state,
 * so each tick fully overwrites the previous result. The crew check reads WearableManager's owned
 * lists, which the delayed setup refreshes one second after Start.
 */
using UnityEngine;

public class CTAManager : SingletonBehaviour<CTAManager> {
	
	// Use this for initialization
	void Start () {
		TimerController.SubscribeToTimer("CTA_TICK", 1.0f, CheckTick, 2.0f, true);
		// Unity's Invoke runs DelayedSetup after one second, so the owned wearable lists read by
		// CrewCTACheckForSlot are filled shortly after startup.
		Invoke("DelayedSetup", 1.0f);
	}
	void DelayedSetup()
	{
		WearableManager.Instance.UpdateALLWearableOwnedLists();
	}
	void CheckTick()
	{
		CaptainCheck();
		CrewCheck();
		BoutiqueCheck();
		StoreCheck();
		MapCheck();
		ClawCheck();
		PrestigeCheck();
		SettingsCheck();
	}
	void CaptainCheck()
	{
		CTAState captainCTA = CTAState.Disabled;
		// The captain marker is considered only while no real captain is chosen, and it bounces if
		// any unlocked card is not currently equipped.
		if ((SaveData.CurrentShop.equippedCaptain == "defaultcaptain") ||
			string.IsNullOrEmpty(SaveData.CurrentShop.equippedCaptain))
		{
			for (int i = 0; i < CardGameBalance.Instance.CardData.Count; i++)
			{
				if (CardGameBalance.Instance.CardData[i].IsUnlocked() && 
					!CardGameBalance.Instance.CardData[i].CurrentlyEquipped)
				{
					captainCTA = CTAState.EnabledWithBounce;
				}
			}
		}
		MainGUI.instance.captainCTA.SetState(captainCTA);
	}
	void CrewCheck()
	{
		CTAState crewCTA = CTAState.Disabled;
		Slot[] slotsToCheck = new Slot[] {Slot.head, Slot.torso, Slot.leg, Slot.foot};
		bool show = false;
		for (int i = 0; i < slotsToCheck.Length; i++) {
			// Once one slot qualifies, later slots are not checked.
			if (!show) {
				show = CrewCTACheckForSlot(slotsToCheck[i]);
			}
		}
		if (show) {
			crewCTA = CTAState.EnabledWithBounce;
		}
		MainGUI.instance.crewCTA.SetState(crewCTA);
	}
	public static bool CrewCTACheckForSlot(Slot s) {
		// True only when the slot is empty and at least one wearable for that slot is owned. Any
		// other slot value falls through to false. The slot must be a key of equippedWearables,
		// since dictionary indexing throws on a missing key.
		if (string.IsNullOrEmpty(SaveData.CurrentShop.employeeOutfit.equippedWearables[s])) { //nothing equipped
			switch (s) {
			case Slot.head:
				return WearableManager.Instance.headDataOwned.Count > 0;
			case Slot.torso:
				return WearableManager.Instance.torsoDataOwned.Count > 0;
			case Slot.leg:
				return WearableManager.Instance.legDataOwned.Count > 0;
			case Slot.foot:
				return WearableManager.Instance.footDataOwned.Count > 0;
			}
		}
		return false;
	}
	void BoutiqueCheck()
	{
		CTAState boutiqueCTA = CTAState.Disabled;
		if (DeliveryController.DeliveriesAvailableToCollect())
		{
			boutiqueCTA = CTAState.EnabledWithBounce;
		}
		MainGUI.instance.boutiqueCTA.SetState(boutiqueCTA);
	}
	void StoreCheck()
	{
		CTAState storeCTA = CTAState.Disabled;
		MainGUI.instance.storeCTA.SetState(storeCTA);
	}
	void MapCheck()
	{
		CTAState mapCTA = CTAState.Disabled;
		
		foreach	(ShopGameBalanceData shopData in ShopConfigManager.AllShopData.Values)
		{
			// Bounces when any shop is not yet owned and the current shop currency covers its
			// cost. Once the state is set, the first condition skips further comparisons.
			if ((mapCTA != CTAState.EnabledWithBounce) &&
			    !SaveData.Instance.shops.ContainsKey(shopData.name) && 
				(SaveData.Instance.currShopCurrency >= shopData.ShopCost))
			{
				mapCTA = CTAState.EnabledWithBounce;
			}
		}
		MainGUI.instance.mapCTA.SetState(mapCTA);
	}
	void ClawCheck()
	{
		CTAState clawCTA = CTAState.Disabled;
		// At or above the silver token cap the marker swivels, with at least one token it is
		// plainly enabled, and with none it stays disabled.
		if (SaveData.Instance[ResourceType.silvermoontoken] >= GameBalance.Instance.max_silver_tokens)
		{
			clawCTA = CTAState.EnabledWithSwivel;
		}
		else if (SaveData.Instance[ResourceType.silvermoontoken] > 0) {
			clawCTA = CTAState.Enabled;
		}

		MainGUI.instance.clawCTA.SetState(clawCTA);
	}
	void PrestigeCheck()
	{
		CTAState prestigeCTA = CTAState.Disabled;
		// The next prestige level must not exceed the shop's maximum, and its cost must be
		// affordable.
		bool levelCheck = (SaveData.CurrentShop.prestigeLevel + 1) <= ShopConfigManager.GetMaxPrestige(SaveData.CurrentShop.ShopID);
		if (levelCheck)
		{
			double cost = ShopConfigManager.GetPrestigeCost(SaveData.CurrentShop.ShopID, SaveData.CurrentShop.prestigeLevel + 1);
			if (SaveData.Instance.currShopCurrency >= cost)
			{
				prestigeCTA = CTAState.Enabled;
			}	
		}

		MainGUI.instance.prestigeCTA.SetState(prestigeCTA);
	}
	void SettingsCheck()
	{
		CTAState settingsCTA = CTAState.Disabled;
		MainGUI.instance.settingsCTA.SetState(settingsCTA);
	}
}
