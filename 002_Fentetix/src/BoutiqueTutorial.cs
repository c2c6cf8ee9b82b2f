/*
 * Runs a one-time guided sequence on the boutique screen that points a finger at one control at a
 * time: collect the gem drip, buy the starter chest, speed up its delivery, open it, craft the
 * first items, then exit. SetupTutorial reads saved progress and records to choose the step to
 * resume at. It returns null once the first items are crafted, so StartTutorial starts nothing.
 * Each step polls game state every frame until the player acts, then hides the finger, logs an
 * analytics event and starts the next step. bitFTEChestIndex carries the chest's delivery slot
 * from one step to the next.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Coffee.UIExtensions;
using DG.Tweening;
using Firebase.Analytics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoutiqueTutorial : TutorialBehaviour
{
	public BoutiqueScreen m_boutiqueScreen;
	
	public UIShiny CraftTableShine;
	public Image[] CraftTableGraphics;
	public TextMeshProUGUI[] CraftTableText;
	
	
	/// <summary>
	/// Delivery slot holding the starter chest, or -1 when there is none; the speed-up and open
	/// steps index the delivery slot views with it.
	/// </summary>
	int bitFTEChestIndex = -1;

	public void StartTutorial()
	{
		IEnumerator enume = SetupTutorial();
		if (enume != null)
		{
			StartStep(enume);
		}
	}
	
	
	IEnumerator SetupTutorial()
	{
		// Checked before any other record, so a player who has already crafted the first items
		// never sees this sequence again.
		if (HaveCraftedFTEItems())
        {
            return null;
        }
        
 
        // If the starter chest was already opened, continue with building the first items
        if (RecordsController.GetRecordInt(CoffeeRecord.BitChestsOpened) > 0)
        	return Step_BuildFirstItems();

		// The craft table stays unclickable and greyed until the chest has been opened;
		// Step_BuildFirstItems turns both back on.
		m_boutiqueScreen.CraftTableCG.blocksRaycasts = false;
		ToggleCraftTableDisableLook(false);
		
		
		bitFTEChestIndex = GetDeliveryIndexOfBitFTEChest();
		if (bitFTEChestIndex >= 0)
		{
			// A chest that is still counting down resumes at the speed-up step, and one that is
			// already finished goes straight to opening.
			if (SaveData.Instance.deliverySlots[bitFTEChestIndex].remainingSeconds > 0)
				return Step_SpeedupDelivery();
			
			return Step_OpenDelivery();
		}
		else
		{
			if (RecordsController.GetRecordInt(CoffeeRecord.MoonDripsCollected) > 0)
				return Step_MoonbitChest();

			return Step_MoongemDrip();
		}
	}
	
	IEnumerator Step_MoongemDrip()
	{
		// Sets the timer one above its maximum so the drip is ready at once; the loop below ends
		// when the value drops under the maximum again.
		SaveData.Instance.MoonGemDripSeconds = (ObscuredFloat)((float)GameBalance.Instance.moon_gem_drip_timer_max + 1);
		SetPointerTarget(m_boutiqueScreen.MoongemDripRect, new Vector2(0, 30), 10);
		
		while (SaveData.Instance.MoonGemDripSeconds >= GameBalance.Instance.moon_gem_drip_timer_max)
			yield return null;

		// Drip is collected
		HideFinger();
		Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_CollectDrip, new Dictionary<string, object>
			{
				{ "ticks", GameScreenTutorial.FTESessionTicks },
				{ "total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned) }, 
			});
		StartStep(Step_MoonbitChest());
	}

	IEnumerator Step_MoonbitChest()
	{
		// The point-and-wait cycle repeats each time the chest popup closes without a starter
		// chest appearing in a delivery slot.
		while (GetDeliveryIndexOfBitFTEChest() < 0)
		{
			SetPointerTarget(m_boutiqueScreen.MoonbitPackageRect, new Vector2(0, 20), 10);
		
			while (UIScreenManager.Instance.GetActiveScreenName() != "ChestInfoPopup")
				yield return null;

			HideFinger();
		
			// Wait for ChestInfoPopup to close
			while (UIScreenManager.Instance.GetActiveScreenName() == "ChestInfoPopup")
				yield return null;
			
			yield return null;
		}
		HideFinger();

		Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_BuyBitChest, new Dictionary<string, object>
			{
				{ "ticks", GameScreenTutorial.FTESessionTicks },
				{ "total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned) }, 
			});

		// Chest package clicks stay blocked while the remaining steps run; Step_LeaveBoutique
		// turns them back on.
		if(m_boutiqueScreen.MoonbitPackageCG != null)
			m_boutiqueScreen.MoonbitPackageCG.blocksRaycasts = false;
		
		
		bitFTEChestIndex = GetDeliveryIndexOfBitFTEChest();
		StartStep(Step_SpeedupDelivery());
	}
	
	IEnumerator Step_SpeedupDelivery()
	{
		// With no starter chest slot there is nothing to point at, so the sequence stops here
		// without logging anything.
		if (bitFTEChestIndex < 0) yield break;
		
		m_boutiqueScreen.DeliveryArea.SlotPackageViews[bitFTEChestIndex].moonGemInstantUnlockCostText.text = "FREE";
		
		SetPointerTarget(m_boutiqueScreen.DeliveryArea.SlotPackageViews[bitFTEChestIndex].UnlockNowRect, new Vector2(0, 20), 8);
		
		// Polls the saved slot timer, so the step ends however the countdown reaches zero, not
		// only through the pointed button.
		while (SaveData.Instance.deliverySlots[bitFTEChestIndex].remainingSeconds > 0)
			yield return null;
		
		HideFinger();
		Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_SpeedBitChest, new Dictionary<string, object>
			{
				{ "ticks", GameScreenTutorial.FTESessionTicks },
				{ "total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned) }, 
			});
		StartStep(Step_OpenDelivery());
	}
	
	IEnumerator Step_OpenDelivery()
	{
		SetPointerTarget(m_boutiqueScreen.DeliveryArea.SlotPackageViews[bitFTEChestIndex].transform, new Vector2(0, 10), 5);
		
		// Wait for opening to start
		while (RecordsController.GetRecordInt(CoffeeRecord.BitChestsOpened) < 1)
			yield return null;
		
		HideFinger();
		Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_OpenBitChest, new Dictionary<string, object>
			{
				{ "ticks", GameScreenTutorial.FTESessionTicks },
				{ "total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned) }, 
			});
		StartStep(Step_BuildFirstItems());
	}
	
	IEnumerator Step_BuildFirstItems()
	{
		m_boutiqueScreen.CraftTableCG.blocksRaycasts = true;
		ToggleCraftTableDisableLook(true);

		SetPointerTarget(m_boutiqueScreen.CraftTableCG.transform, new Vector2(0, 20));
		
		while (!HaveCraftedFTEItems())
			yield return null;

		HideFinger();
		Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_BuildFTEItems, new Dictionary<string, object>
			{
				{ "ticks", GameScreenTutorial.FTESessionTicks },
				{ "total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned) }, 
			});
		StartStep(Step_LeaveBoutique());
	}
	
	IEnumerator Step_LeaveBoutique()
	{
		if (m_boutiqueScreen.MoonbitPackageCG != null)
			m_boutiqueScreen.MoonbitPackageCG.blocksRaycasts = true;

		
		while (UIScreenManager.Instance.GetActiveScreenName() == "CollectionPopup")
			yield return null;

		// Two-second pause after the collection popup closes; this is the last step and starts no
		// other.
		yield return new WaitForSeconds(2);

		SetPointerTargetWithRotation(m_boutiqueScreen.ExitSignRect, new Vector2(10, -40), 200);
		
		yield break;
	}
	
	// Remove shiny animation on table + set text to gray
	void ToggleCraftTableDisableLook(bool lookEnabled)
	{
		if (CraftTableShine != null)
		{
			CraftTableShine.enabled = lookEnabled;
		}
		
		// A null or empty array is skipped, so the table works with no graphics or text assigned.
		if (CraftTableGraphics != null && CraftTableGraphics.Length > 0)
		{
			for (int i = 0; i < CraftTableGraphics.Length; i++)
			{
				CraftTableGraphics[i].color = lookEnabled ? Color.white : Color.gray;
			}
		}
		
		if (CraftTableText != null && CraftTableText.Length > 0)
		{
			for (int i = 0; i < CraftTableText.Length; i++)
			{
				CraftTableText[i].color = lookEnabled ? Color.white : Color.gray;
			}
		}
	}


	/// <summary>
	/// Scans the slots in order and returns the first non-empty slot whose chest size is BitFTE, or
	/// -1 when none matches; it is static, so it needs no instance.
	/// </summary>
	public static int GetDeliveryIndexOfBitFTEChest()
	{
		for (int i = 0; i < SaveData.Instance.deliverySlots.Length; i++)
		{
			if (SaveData.Instance.deliverySlots[i] != null && SaveData.Instance.deliverySlots[i].chestSize == ChestSize.BitFTE)
			{
				return i;
			}
		}

		return -1;
	}
}
