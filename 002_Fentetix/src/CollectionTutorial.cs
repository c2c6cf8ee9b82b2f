using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Walks the player through ordering, speeding up and collecting each first craft listed in
/// GameBalance, one item at a time.
/// </summary>
public class CollectionTutorial : TutorialBehaviour
{
	public CollectionPopup m_collectionPopup;
	public Canvas FingerCanvas;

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
		if (HaveCraftedFTEItems())
		{
			return null;
		}
		
		return Step1_CraftFTEItems();
	}

	IEnumerator Step1_CraftFTEItems()
	{
		// Closing, scrolling and the show-only filter are locked so the player stays on the guided
		// item. Each lock is undone after the loop.
		m_collectionPopup.CloseButtonRoot.SetActive(false);
		m_collectionPopup.scrollController.scroller.ScrollRect.enabled = false;
		m_collectionPopup.OnlyShowRoot.SetActive(false);
		int numOfFTECrafts = GameBalance.Instance.fte_first_crafts.Length;
		for (int i = 0; i < numOfFTECrafts; i++)
		{
			WearableData wToCraftData = WearableManager.GetWearableData(GameBalance.Instance.fte_first_crafts[i]);
			// The +1 skips the first tab. For example, a slot value of 0 maps to tab 1.
			int tabIndex = (int) wToCraftData.slot + 1;
			
			// Items already owned or already on order are skipped, which lets the tutorial resume
			// partway through the list.
			if (WearableManager.GetWearableLevel(wToCraftData.name) < 1 && !DeliveryController.IsPendingDelivery(wToCraftData.name))
			{
				m_collectionPopup.fteOverride = wToCraftData.name;
				// Enable tab interactions
				for (int j = 0; j < m_collectionPopup.tabToggles.Length; j++)
				{
					m_collectionPopup.tabToggles[j].GetComponent<Button>().interactable = true;
				}
				
				// 1. Show correct tab for the fte item
				if (m_collectionPopup.tabToggles[tabIndex].selected == false)
				{
					SetPointerTarget(m_collectionPopup.tabToggles[tabIndex].transform, new Vector2(0, 15));
					
					// The loop also ends if a CraftPopup opens, because the player may have tapped
					// an item instead of the tab.
					while (m_collectionPopup.tabToggles[tabIndex].selected == false 
					       && UIScreenManager.Instance.GetActiveScreenName() != "CraftPopup")
						yield return null;
				
					HideFinger();
					
					// hacky wait for CraftPopup to close
					while (UIScreenManager.Instance.GetActiveScreenName() == "CraftPopup")
						yield return null;
					
				}
				// Disable tab interactions
				for (int j = 0; j < m_collectionPopup.tabToggles.Length; j++)
				{
					m_collectionPopup.tabToggles[j].GetComponent<Button>().interactable = false;
				}
				
				// 2. Put fte item at beginning of filtered list and scroll back up
				m_collectionPopup.scrollController._data.Remove(wToCraftData);
				m_collectionPopup.scrollController._data.AddStart(wToCraftData);
				m_collectionPopup.scrollController.scroller.ReloadData();
						
				// Waits one frame so the cell views are rebuilt after ReloadData.
				yield return new WaitForEndOfFrame();
				
				//3. Find target cell view to craft
				CollectionItemView itemToCraftView = null;
				
				var itemViews = m_collectionPopup.GetComponentsInChildren<CollectionItemView>();
				for (int j = 0; j < itemViews.Length; j++)
				{
					if (itemViews[j].wData.name == wToCraftData.name)
					{
						itemToCraftView = itemViews[j];
						break;
					}
				}
				
				if (itemToCraftView == null)
				{
					// Item wasn't found, don't show tutorial
					m_collectionPopup.RemoveSelf();
					yield break;
				}
				
				// 4. Order the first fte item
				// Keep retrying until item is pending delivery
				while (!DeliveryController.IsPendingDelivery(wToCraftData.name))
				{
					SetPointerTarget(itemToCraftView.orderBtnRoot.transform, new Vector2(0, 15));
					while (UIScreenManager.Instance.GetActiveScreenName() != "CraftPopup")
						yield return null;
				
					HideFinger();
				
					// wait for CraftPopup to close
					while (UIScreenManager.Instance.GetActiveScreenName() == "CraftPopup")
						yield return null;
				}
				HideFinger();
				
				
				// 5. Skip wait - Finish item in delivery so player can collect it
				int dSlot = DeliveryController.DeliverySlotIndexForItem(wToCraftData.name);
				if (dSlot < 0)
				{
					// Delivery slot wasn't found, don't show tutorial
					m_collectionPopup.RemoveSelf();
					yield break;
				}

				// The delivery appears on the boutique screen, so its slot view is taken from
				// there.
				BoutiqueScreen bScreen = UIScreenManager.Instance.GetScreenComponent<BoutiqueScreen>();

				bScreen.DeliveryArea.SlotPackageViews[dSlot].IsFTEItem = true;
				bScreen.DeliveryArea.SlotPackageViews[dSlot].moonGemInstantUnlockCostText.text = "FREE";
				SetPointerTarget(bScreen.DeliveryArea.SlotPackageViews[dSlot].UnlockNowRect, new Vector2(0, 20));
				
				while (SaveData.Instance.deliverySlots[dSlot].remainingSeconds > 0)
					yield return null;
				
				HideFinger();
				SetPointerTarget(bScreen.DeliveryArea.SlotPackageViews[dSlot].ItemImg.rectTransform, new Vector2(0, -20));
				
				while (WearableManager.GetWearableLevel(wToCraftData.name) < 1)
					yield return null;
				
				HideFinger();

				// Leaves time for the collect animation before the next item starts.
				yield return new WaitForSeconds(4f);
									
				// Finish this item and move onto the next one
			}
		}
		m_collectionPopup.fteOverride = null;
		// Re-enable tab interactions
		for (int j = 0; j < m_collectionPopup.tabToggles.Length; j++)
		{
			m_collectionPopup.tabToggles[j].GetComponent<Button>().interactable = true;
		}
		// Re-enable scroll
		m_collectionPopup.CloseButtonRoot.SetActive(true);
		m_collectionPopup.scrollController.scroller.ScrollRect.enabled = true;
		// Return player to boutique so they can collect delivery items
		MainGUI.ShowMenu(MainGUIConfig.BoutiqueConfig);

		StartStep(Step_End());
	}

	IEnumerator Step_End()
	{
		HideFinger();
		
		// Destroy CollectionTutorial to cleanly restart tutorial step processes
		yield return null;
		m_collectionPopup.fteOverride = null;
		m_collectionPopup.CloseButtonRoot.transform.DOScale(1.6f, 0.5f).SetEase(Ease.OutQuad)
			.SetLoops(6, LoopType.Yoyo);
		m_collectionPopup.CloseButtonRoot.transform.DOLocalRotate(new Vector3(0, 0, 359), 0.5f,
				RotateMode.FastBeyond360).SetEase(Ease.OutQuad)
			.SetLoops(2, LoopType.Yoyo);
		if (gameObject != null)
			Destroy(gameObject);
	}
	
	int GetDeliveryIndexOfBitFTEChest()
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
