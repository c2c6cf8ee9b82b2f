/*
 * Points at the crane game's start button after the first frame, unless a craze event has already
 * been played; it never waits for the press or hides the finger itself.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CranePopupTutorial : TutorialBehaviour
{
	public CraneGamePopup m_cranePopup;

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
		if (RecordsController.GetRecordInt(CoffeeRecord.CrazeEventsPlayed) > 0)
		{
			return null;
		}

		return Step_PointAtStart();
	}
	
	IEnumerator Step_PointAtStart()
	{
		yield return new WaitForEndOfFrame();
		SetPointerTarget(m_cranePopup.StartButtonRect, new Vector2(0, 15));
	}
}
