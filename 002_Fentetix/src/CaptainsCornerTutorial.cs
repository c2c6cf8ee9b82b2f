/*
 * Guides the player to equip a first captain by pointing at the first unlocked card, then at that
 * card's use button. Once a captain is equipped, it hides the finger and destroys its own object a
 * frame later. Nothing starts if a captain is already equipped.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using Object = UnityEngine.Object;

public class CaptainsCornerTutorial : TutorialBehaviour
{
	public CaptainsCornerScreen m_captainScreen;
	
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
		if (HaveEquippedCaptain())
		{
			// Don't show tutorial
			return null;
		}
		
		return Step_EquipCaptain();
	}

	IEnumerator Step_EquipCaptain()
	{
		// The search for item views waits until the end of the current frame.
		yield return new WaitForEndOfFrame();

		CaptainsCornerItemView itemToEquip = null;

		
		// Passing true includes inactive views; the first unlocked card in hierarchy order is
		// chosen, and the step ends quietly if none is unlocked.
		var itemViews = m_captainScreen.GetComponentsInChildren<CaptainsCornerItemView>(true);
		foreach (var item in itemViews)
		{
			if (item.cardView.m_data.IsUnlocked())
			{
				itemToEquip = item;
				break;
			}
		}
		
		if (itemToEquip == null) yield break;
		
		SetPointerTarget(itemToEquip.container.transform, new Vector2(0, 15));
		
		// The second pointer appears only after the card reports that its buttons are shown.
		while (!itemToEquip.buttonsShown)
			yield return null;

		HideFinger();

		SetPointerTarget(itemToEquip.useButtonTransform, new Vector2(0, 15));
		
		while (!HaveEquippedCaptain())
			yield return null;
		
		StartStep(Step_End());
	}

	IEnumerator Step_End()
	{
		HideFinger();
		
		// Destroy CaptainsCornerTutorial to cleanly restart tutorial step processes
		yield return null;
		if (gameObject != null)
			Destroy(gameObject);
	}
}
