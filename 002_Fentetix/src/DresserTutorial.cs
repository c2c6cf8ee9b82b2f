/*
 * Walks the player through equipping one item in each slot listed in GameBalance.fte_craft_slots,
 * in that list's order. It runs only after the first items are crafted. For each slot not yet
 * equipped, the pointer moves from the slot button to the first listed item, then to the equip
 * button, then to the dismiss button. When every slot is equipped, the object destroys itself a
 * frame later.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using Object = UnityEngine.Object;

public class DresserTutorial : TutorialBehaviour
{
	public DresserScreen m_dresserScreen;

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
		if (HaveEquippedAllFTESlots())
		{
			return null;
		}

		return Step_EquipRest();
	}
	
	IEnumerator Step_EquipRest()
	{
		// Ends with no pointer and without destroying the object when the first items haven't been
		// crafted yet.
		if (!HaveCraftedFTEItems())
		{
			// Don't show dresser tutorial if we didn't do collection tutorial
			yield break;
		}
		
		if (HaveEquippedAllFTESlots())
		{
			StartStep(Step_End());
			yield break;
		}
		
		#region Unique Mouse Inputs

		List<Slot> FTESlots = new List<Slot>(GameBalance.Instance.fte_craft_slots);

		foreach (var slot in FTESlots)
		{
			// Retries the whole slot sequence until the slot is equipped, so closing the equip
			// view early or opening another slot starts the pointing over.
			while (!HaveEquippedSlot(slot))
			{
				// 1. Setup Pointer Target
				RectTransform SlotToTarget = null;
				// Only head, torso, leg and foot have buttons here; any other slot leaves the
				// target null, which ends the tutorial below.
				switch (slot)
				{
					case Slot.head:
						SlotToTarget = m_dresserScreen.HeadButtonRoot;
						break;
					case Slot.torso:
						SlotToTarget = m_dresserScreen.TorsoButtonRoot;
						break;
					case Slot.leg:
						SlotToTarget = m_dresserScreen.LegButtonRoot;
						break;
					case Slot.foot:
						SlotToTarget = m_dresserScreen.FootButtonRoot;
						break;
					default:
						break;
				}

				if (SlotToTarget == null) yield break;
				
				SetPointerTarget(SlotToTarget, new Vector2(0, 15));
				
				while (!m_dresserScreen.equipView.EquipViewOpen)
					yield return null;
				
				HideFinger();
				
				// When the open view shows a different slot, nothing is pointed at and the loop
				// waits a frame before trying again.
				if (m_dresserScreen.equipView.CurrentSlot == slot)
				{
					// Targets the first entry in the view's data list, matched to a cell view by
					// wearable name.
					WearableData wToEquip = m_dresserScreen.equipView.scollController._data.First();
					EquipCellView itemCellView = null;
				
					var itemViews = m_dresserScreen.equipView.GetComponentsInChildren<EquipCellView>();
					foreach (var item in itemViews)
					{
						if (item.wData.name == wToEquip.name)
						{
							itemCellView = item;
							break;
						}
					}

					if (itemCellView == null) yield break;
					
					SetPointerTarget(itemCellView.transform, new Vector2(0, 15));

					// Each wait also ends if the equip view closes, so a player who dismisses it
					// early drops back to the outer retry loop.
					while (m_dresserScreen.equipView.EquipViewOpen && m_dresserScreen.selectedEquipItem != itemCellView)
						yield return null;
				
					HideFinger();

					SetPointerTarget(m_dresserScreen.equipView.equipBtnRect, new Vector2(0, 15));
				
					while (m_dresserScreen.equipView.EquipViewOpen && !HaveEquippedSlot(slot))
						yield return null;
				
					HideFinger();
					
					SetPointerTarget(m_dresserScreen.equipView.equipDismissBtnRect, new Vector2(0, 15));
					while (m_dresserScreen.equipView.EquipViewOpen)
						yield return null;
				
					HideFinger();
				}

				yield return null;
			}
			
			HideFinger();
		}

		StartStep(Step_End());
		
		#endregion
	}

	IEnumerator Step_End()
	{
		HideFinger();
		
		// Destroy DresserTutorial to cleanly restart tutorial step processes
		yield return null;
		if (gameObject != null)
			Destroy(gameObject);
	}
}
