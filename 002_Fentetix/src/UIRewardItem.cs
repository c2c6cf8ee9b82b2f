/*
 * Shows one daily-reward slot and grants that reward when the slot is clicked. A reward is either
 * drop data, which holds a resource type and an amount, or a string naming a chest size or a store
 * item. UpdateView and OnClick both branch on this choice. Only a highlighted slot can be claimed,
 * and a claim writes to SaveData before refreshing the parent screen and this slot.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIRewardItem : MonoBehaviour
{
	public Image itemIcon;
	public Image backgroundImage;
	public Image checkMark;

	public TextMeshProUGUI amountText;

	/// <summary>
	/// SetBackgroundHighlight sets this flag and OnClick checks it; a claim clears it, so the same
	/// slot cannot pay out twice.
	/// </summary>
	bool m_highlighted;
	RewardData m_rewardData;

	RectTransform m_rect;

	DailyRewardScreen m_parent;

	void Start()
	{
		m_rect = GetComponent<RectTransform>();
	}

	public void SetRewardData(RewardData p_rewardData)
	{
		m_rewardData = p_rewardData;
		UpdateView();
	}

	public void SetBackgroundHighlight(bool p_highlighted)
	{
		backgroundImage.color = p_highlighted ? Color.white : Color.gray;
		m_highlighted = p_highlighted;
	}

	public void SetCheckmark(bool p_show = true)
	{
		if (checkMark != null)
		{
			checkMark.enabled = p_show;
		}
	}

	public void SetParent(DailyRewardScreen parent)
	{
		m_parent = parent;
	}

	public void UpdateView()
	{
		if (m_rewardData == null)
			return;

		if (m_rewardData.useDropData)
		{
			itemIcon.sprite = UICommonSprites.Instance[m_rewardData.dropData.resourceType];
			amountText.text = m_rewardData.dropData.stackMin.ToString();
		}
		else if (!string.IsNullOrEmpty(m_rewardData.rewardType))
		{
			TranslateStringItem(m_rewardData.rewardType);
		}
	}

	public void OnClick()
	{
		if (m_highlighted)
		{
			if (!string.IsNullOrEmpty(m_rewardData.rewardType))
			{
				ChestSize cSize = ChestSize.None;
				TryGetChest(m_rewardData.rewardType, out cSize);
				ObscuredInt amt = 0;
				if (cSize != ChestSize.None)
				{
					// When the size has no entry yet, TryGetValue leaves amt at 0, so the first
					// grant stores just the reward amount.
					SaveData.Instance.FreeChests.TryGetValue(cSize, out amt);
					SaveData.Instance.FreeChests[cSize] = amt + m_rewardData.rewardAmount;
				}
				else
				{
					SaveData.Instance.FreeStoreItems.TryGetValue(m_rewardData.rewardType, out amt);
					SaveData.Instance.FreeStoreItems[m_rewardData.rewardType] = amt + m_rewardData.rewardAmount;
				}
			}
			else
			{
				CurrencyManager.Earn(m_rewardData.dropData.resourceType, m_rewardData.dropData.stackMin, "DailyReward");

                ResourceGainPopup.ShowResourceGain(m_rewardData.dropData.stackMin, m_rewardData.dropData.resourceType, Rarity.common);
            }

			// We got rewarded from the calendar
            SaveData.Instance.lastDailyReward = FentetixTime.ToUnixTime(PFServerTime.CurrentEstimatedServerDateTime);

            SaveData.Instance.NumDailyRewardCollected++; 
			// SetParent must have been called before any claim.
			m_parent.UpdateView();
            SetBackgroundHighlight(false);
            UpdateView();
        }
	}

	void TryGetChest(string p_item, out ChestSize outSize)
	{
		outSize = ChestSize.None;

		// Only these four names count as chests, and Enum.Parse needs each one to match a
		// ChestSize member name.
		switch (p_item)
		{
			case "Small":
			case "Medium":
			case "Bit":
			case "Large":
				outSize = (ChestSize)Enum.Parse(typeof(ChestSize), p_item);
				break;
		}
	}

	StoreItem TryGetStoreItem(string p_item)
	{
		var items = StoreItem.ListStoreItems();
		foreach (var item in items)
		{
			// The match uses the store item's string form, so the reward string must equal it
			// exactly.
			if (item.ToString() == p_item)
				return item;
		}

		return null;
	}

	void TranslateStringItem(string p_item)
	{
		ChestSize cSize = ChestSize.None;
		TryGetChest(p_item, out cSize);
		// Chest names are checked first; a string that matches neither a chest nor a store item
		// leaves the icon and text unchanged.
		if (cSize != ChestSize.None)
		{
			SetupForChest(cSize);
			return;
		}

		StoreItem coin = null;
		coin = TryGetStoreItem(p_item);
		if (coin != null)
		{
			SetupForCoinItem(coin);
			return;
		}
	}

	void SetupForChest(ChestSize p_size)
	{
		amountText.text = string.Empty;
		itemIcon.sprite = UICommonSprites.Instance[p_size];
	}

	void SetupForCoinItem(StoreItem p_item)
	{
		itemIcon.sprite = UICommonSprites.Instance.cashSprite;

		// Only these three store items get a duration label; any other keeps the previous amount
		// text.
		if (p_item == StoreItem.Coin12Hour)
			amountText.text = "12h";
		else if (p_item == StoreItem.Coin30Day)
			amountText.text = "30d";
		else if (p_item == StoreItem.Coin5Day)
			amountText.text = "5d";
	}
}
