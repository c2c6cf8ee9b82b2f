/*
 * Fills one row of an upgrade panel for a station model and stat. DisplayData sets visibility, the
 * currency icon, the stat icon and the localized title and description. UpdateValueText then uses
 * the model and stat DisplayData stored to write the current value and the gain from buying a
 * given number of levels. Values come from ValueConstants and are formatted per stat kind.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;
using System;
using System.Linq;

public class UpgradeInfoLine : MonoBehaviour
{
	[Serializable]
	public class UpgradeDisplayData
	{
		public StationType stationType;
		public UpgradeStatDisplayData[] data;
	}

	[Serializable]
	public class UpgradeStatDisplayData
	{
		public StatType statType;
		public Sprite iconSprite;
		public string titleLocTerm;
		public string descriptionLocTerm;
	}

	public Image icon;
	public Localize titleText;
	public Localize descriptionText;
	public TextMeshProUGUI currentValueText;
	public TextMeshProUGUI nextValueText;

	public Image coinImage;
	public Image background;

	public UpgradeDisplayData[] displayData;

	private BaseModel m_model;
	private StatType m_stat;

	public void DisplayData(BaseModel p_model, StatType p_type)
	{
		// Stored before the null check, so a null model also makes later UpdateValueText calls do
		// nothing.
		m_model = p_model;
		m_stat = p_type;

		if(m_model == null)
		{
			return;
		}

		// The parent object, not this one, is hidden for the Upgrade stat, for Speed on Coffee or
		// Cashier, and for Multiplier on Fryer or Coffee.
		bool isLightSpeedStat = p_type == StatType.Speed && (m_model.stationType == StationType.Coffee || m_model.stationType == StationType.Cashier);
		bool isLightMultiplierType = p_type == StatType.Multiplier && (m_model.stationType == StationType.Fryer || m_model.stationType == StationType.Coffee);
		if(p_type == StatType.Upgrade || isLightSpeedStat || isLightMultiplierType)
		{
			transform.parent.gameObject.SetActive(false);
			return;
		}
		else
		{
			transform.parent.gameObject.SetActive(true);
		}

		coinImage.sprite = UICommonSprites.Instance.GetSpriteForCurrencyType(SaveData.CurrentShop.GetCurrencyType());
		// The currency icon shows only beside Value and Rate stats.
		coinImage.enabled = p_type == StatType.Value || p_type == StatType.Rate;

		// The first matching station entry and then the first matching stat entry are used; with
		// no match the icon and texts keep whatever they showed before.
		var typeDisplay = displayData.Where(d => d.stationType == p_model.stationType).FirstOrDefault();
		if(typeDisplay != null)
		{
			var statDisplay = typeDisplay.data.Where(d => d.statType == p_type).FirstOrDefault();
			if(statDisplay != null)
			{
				icon.sprite = statDisplay.iconSprite;
				titleText.SetTerm("STATS/" + statDisplay.titleLocTerm);
				descriptionText.SetTerm("STATS/" + statDisplay.descriptionLocTerm);
			}
		}
	}

	public void UpdateValueText(int numLevels)
	{
		if (m_model == null)
		{
			return;
		}

		if (m_stat == StatType.Multiplier)
		{
			var curLevel = ValueConstants.GetMultiplierLevel(m_model.level, m_model.stationType);
			var nextLevel = ValueConstants.GetMultiplierLevel(m_model.level + numLevels, m_model.stationType);
			// Collectors show a count instead of a multiplier level: current 3 and next 5 show "3"
			// and "+2", and equal values leave the gain blank.
			if(m_model.stationType == StationType.Collector)
			{
				curLevel = ValueConstants.GetCollectorCount(m_model.level);
				nextLevel = ValueConstants.GetCollectorCount(m_model.level + numLevels);
			}

			currentValueText.text = curLevel.ToString();
			nextValueText.text = curLevel == nextLevel ? string.Empty : "+" + (nextLevel - curLevel);
		}
		else if (m_stat == StatType.Speed)
		{
			var curValue = ValueConstants.GetMoveSpeed(m_model.level, m_model.stationType);
			var nextValue = ValueConstants.GetMoveSpeed(m_model.level + numLevels, m_model.stationType);
			nextValue = nextValue - curValue;

			currentValueText.text = $"{curValue:F1}" + "m/s";
			nextValueText.text = "+" + $"{nextValue:F1}" + "m/s";
		}
		else
		{
			var curValue = ValueConstants.GetValue(m_model.tier, m_model.level, m_model.stationType, m_stat);
			var nextValue = ValueConstants.GetValue(m_model.tier, m_model.level + numLevels, m_model.stationType, m_stat);
			nextValue = nextValue - curValue;
		
			// Suffixify prints "0" below 1, so gains under one show as "+0/s".
			currentValueText.text = UIUtility.Suffixify(curValue) + "/s";
			nextValueText.text = "+" + UIUtility.Suffixify(nextValue) + "/s";
		}
	}
}
