/*
 * Fills a special-offer popup from offer data and shows the store price. It builds one content
 * line per chest entry, plus a final moongem line when the offer includes gems. Update rewrites
 * the remaining time every frame while an expiration is set, and the buy button starts the
 * purchase by the offer's product id.
 */
using System;
using Fentetix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISpecialOfferInfoPopup : UIScreenManager.UIScreen
{
	public RectTransform contentParentRect;
	public UISpecialOfferContentLine contentLineTemplate;
	public TextMeshProUGUI costText;
	public TextMeshProUGUI expireText;

	protected SpecialOfferData m_data;
	protected UISpecialOfferContentLine[] m_contentLines;

	public void ConstructPopupFromData(SpecialOfferData data)
	{
		m_data = data;
		var childCount = data.ChestData.Length;
		var hasMoongem = false;
		if (m_data.GemCount > 0)
		{
			childCount += 1;
			hasMoongem = true;
		}

		m_contentLines = new UISpecialOfferContentLine[childCount];
		m_contentLines[0] = contentLineTemplate;
		for (int i = 1; i < m_contentLines.Length; i++)
		{
			m_contentLines[i] = Instantiate(contentLineTemplate, contentParentRect);
		}
		
		for (int i = 0; i < data.ChestData.Length; i++)
		{
			m_contentLines[i].icon.sprite = ScriptableSingleton<UICommonSprites>.Instance[data.ChestData[i].size];
			m_contentLines[i].countText.text = "x" + data.ChestData[i].count;
			m_contentLines[i].descriptionText.text = Localizer.GetLocalString(data.ChestData[i].size);
		}
		
		if (hasMoongem)
		{
			m_contentLines[childCount - 1].icon.sprite = ScriptableSingleton<UICommonSprites>.Instance[ResourceType.moongem];
			m_contentLines[childCount - 1].countText.text = data.GemCount.ToString();
			m_contentLines[childCount -1].descriptionText.text = Localizer.GetLocalString(ResourceType.moongem);
		}

		IAPData iapData = ScriptableSingleton<IAPSystemData>.Instance.GetDataById(m_data.iap_id);
		if (null != costText && iapData != null)
		{
			costText.text = iapData.CostString;
		}
	}

	private void Update()
	{
		if (expireText != null && m_data != null)
		{
			if (m_data.expiration != null)
			{
				// Nullable subtraction. expiration was checked above, so Value holds a result.
				var timeleft = m_data.expiration - DateTime.Now;
				expireText.text = UIUtility.SecondsToTimeCharString((int) timeleft.Value.TotalSeconds);		
			}
		}
	}

	public void OnSpecialOfferBuyButton()
	{
		IAPSystem.StartPurchase(m_data.iap_id);
	}
}
