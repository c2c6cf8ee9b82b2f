/*
 * Points at the craft button when the popup shows one of the configured first crafts, and hides
 * the finger once that item is ordered or the craft area's item is cleared. It starts nothing
 * after the first items are crafted.
 */
using System.Collections;
using UnityEngine;

public class CraftTutorial : TutorialBehaviour
{
	public CraftPopup m_craftPopup;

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

		return Step_PointAtCraft();
	}
	
	IEnumerator Step_PointAtCraft()
	{
		yield return new WaitForEndOfFrame();
		
		if (m_craftPopup.wData != null)
		{
			// A name match anywhere in fte_first_crafts qualifies; other items get no pointer at
			// all.
			bool isFTECraftItem = false;
			for (int i = 0; i < GameBalance.Instance.fte_first_crafts.Length; i++)
			{
				if (m_craftPopup.wData.name == GameBalance.Instance.fte_first_crafts[i])
				{
					isFTECraftItem = true;
				}
			}

			if (isFTECraftItem)
			{
				SetPointerTarget(m_craftPopup.CraftArea.CraftBtnRoot, new Vector2(0, 15));
				
				while (!DeliveryController.IsPendingDelivery(m_craftPopup.wData.name)
				       && m_craftPopup.CraftArea.craftItem != null)
				{
					yield return null;
				}

				HideFinger();
			}
		}

			
	}
}
