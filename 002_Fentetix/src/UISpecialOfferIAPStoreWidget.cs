/*
 * Opens its offer's details on press and redraws the time left until expiration every frame.
 */
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISpecialOfferIAPStoreWidget : MonoBehaviour
{
	public SpecialOfferData m_data;

	public TextMeshProUGUI expireText;

	public void SpecialOfferButtonPressed()
	{
        SpecialOfferManager.Instance.ShowSpecialOfferInfo(m_data);
	}

	private void Update()
	{
		if (expireText != null && m_data != null)
		{
			if (m_data.expiration != null)
			{
				// The time left is measured against local time; after expiration the seconds
				// passed on are negative.
				var delta = m_data.expiration - DateTime.Now;
				expireText.text = UIUtility.SecondsToTimeCharString((int)delta.Value.TotalSeconds);
			}
		}
	}
}
