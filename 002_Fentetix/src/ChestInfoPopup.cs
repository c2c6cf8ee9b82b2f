/*
 * Shows a chest's contents, price and delivery time, and buys it. AssignData picks the chest size,
 * switching a qualifying Bit chest to BitFTE, then reveals the icon, starts the pop-in tween and
 * calls UpdateView. UpdateView folds each visible drop into per-key minimum and maximum
 * dictionaries through AddDropDataToDict, then fills the texts, the showcase and the drop list
 * from them. OnBuyButton later uses the stored m_size to check slots and to take a free chest or
 * spend currency. It then either queues a delivery or opens the chest at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using DG.Tweening;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;
using System;

public class ChestInfoPopup : UIScreenManager.UIScreen
{
	/// <summary>
	/// Set by AssignData and read by UpdateView and OnBuyButton, so AssignData has to run before
	/// either of them.
	/// </summary>
	private ChestSize m_size;
	public Sprite greenButtonSprite;
	public Sprite blueButtonSprite;

	public Localize titleText;
	public Localize descText;
	public TextMeshProUGUI blueprintCountText;
	public TextMeshProUGUI cardCountText;
	public TextMeshProUGUI craftResourcesText;
	public Localize craftResourcesTitle;
	public Image craftResourcesIcon;
	public GameObject blueprintRoot;
	public GameObject cardRoot;
	public GameObject showcaseRoot;
	public GameObject dropItemsRoot;

	public Localize showcaseTypeText;
	public Image showcaseIcon;
	public Image dividerImg;

	public TextMeshProUGUI costText;
	public Image costIcon;
	public Image costButtonImage;

	// Icons
	public GameObject bitIconRoot;
	public GameObject smIconRoot;
	public GameObject mdIconRoot;
	public GameObject lgIconRoot;
	/// <summary>
	/// One of the four size icon roots, chosen in AssignData; OnBuyButton clones it for the
	/// delivery animation, and it stays null for a size with no case in the switch.
	/// </summary>
	private GameObject activeIconRoot;
	public Transform chestIconRootTransform;
	public Transform mainBackgroundTransform;
	public GameObject chestDeliveryPrefab;

	/// <summary>
	/// Slots are filled from the last index backwards by UpdateView, and the unused leading slots
	/// are hidden afterwards.
	/// </summary>
	public ChestInfoItem[] dropItems;

	public TransitionHelper transitionHelper;

	public CanvasGroup fteFinger;

	void Awake()
	{
		// Starting at zero scale lets the tween in AssignData grow the chest icon from nothing to
		// full size.
		chestIconRootTransform.localScale = Vector3.zero;
	}

	public void AssignData(ChestSize size)
	{
		// A Bit chest becomes BitFTE only when the BitChestsOpened record is 0 and
		// GetDeliveryIndexOfBitFTEChest returns -1; the swapped size is stored, so price lookup
		// and purchase use it too.
		if (size == ChestSize.Bit && RecordsController.GetRecordInt(CoffeeRecord.BitChestsOpened) == 0 && BoutiqueTutorial.GetDeliveryIndexOfBitFTEChest() == -1)
		{
			size = ChestSize.BitFTE;
		}

		switch (size)
		{
			case ChestSize.BitFTE:
			case ChestSize.Bit:
				activeIconRoot = bitIconRoot;
				break;
			case ChestSize.Small:
				activeIconRoot = smIconRoot;
				break;
			case ChestSize.Medium:
				activeIconRoot = mdIconRoot;
				break;
			case ChestSize.Large:
				activeIconRoot = lgIconRoot;
				break;
		}

		if (activeIconRoot != null)
		{
			activeIconRoot.SetActive(true);
		}


		// Scales from 0 to 1 over 0.5 seconds after a 0.1 second delay, with an OutBack ease whose
		// overshoot is raised to 2.5 just below.
		Tweener chestPopup = chestIconRootTransform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.1f);
		
		chestPopup.easeOvershootOrAmplitude = 2.5f;
		chestPopup.Pause();
		chestPopup.Play();
		
		m_size = size;
		UpdateView();
	}

	public void OnCloseButton()
	{
		transitionHelper.TransitionOut();
	}

	public void OnBuyButton()
	{
		BoutiqueScreen screen = UIScreenManager.Instance.GetScreenComponent<BoutiqueScreen>();
		ChestData data = ChestDefinitions.GetChest(m_size);
		// The slot check runs before anything is spent, so a full delivery area costs the player
		// nothing.
		if (data.needsUnlockTime)
		{
			if (!DeliveryController.HasAvailableSlot())
			{
				UISimplePopup.Spawn("POPUPS/NO_SLOTS_LEFT_TITLE", "POPUPS/NO_SLOTS_LEFT_DESC", null, "error");
				return;
			}

			if (screen == null)
			{
				return;
			}
		}

		// A stored free chest of this size is used up before any currency; only when none is left
		// is the cost charged, and a failed Spend plays an error sound and returns before any
		// delivery or opening.
		ObscuredTypes.ObscuredInt freeChestCount = 0;
		SaveData.Instance.FreeChests.TryGetValue(m_size, out freeChestCount);
		if (freeChestCount > 0)
		{
			SaveData.Instance.FreeChests[m_size] -= 1;
		}
		else if (data.costCount > 0 && !CurrencyManager.Spend(data.resourceCost, data.costCount, "chest_" + m_size.ToString()))
		{
			AudioController.Play("error");
			return;
		}

		if (data.needsUnlockTime)
		{
			// The returned slot index tells the animation which delivery slot the cloned icon
			// flies to over 0.4 seconds.
			int chestIndex = DeliveryController.SetupChestDelivery(m_size);
			if (activeIconRoot != null)
			{
				GameObject deliveryCopy = GameObject.Instantiate(activeIconRoot, chestIconRootTransform);
				Image deliveryImg = deliveryCopy.GetComponent<Image>();
				deliveryImg.sprite = UICommonSprites.Instance[m_size];
				screen.DeliveryArea.AnimatePackageToSlot(deliveryCopy.transform as RectTransform, chestIndex, 0.4f);
			}

			this.RemoveSelf();
		}
		else
		{
			ChestDataController.instance.StartChestOpen(m_size);
			this.RemoveSelf();
		}
	}

	private void UpdateView()
	{
		ChestData data = ChestDefinitions.GetChest(m_size);
		titleText.SetTerm("CHEST/" + data.titleLocTerm);
		descText.SetTerm("CHEST/" + data.descLocTerm);

		ObscuredTypes.ObscuredInt freeChestCount = 0;
		SaveData.Instance.FreeChests.TryGetValue(m_size, out freeChestCount);
		// Affordable means the balance covers costCount or at least one free chest is stored;
		// "FREE" replaces the number when the cost is zero or a free chest is held.
		bool canAfford = SaveData.Instance[data.resourceCost] >= data.costCount || freeChestCount > 0;

		costText.color = canAfford ? Color.white : Color.red;
		costText.text = data.costCount == 0 || freeChestCount > 0 ? "FREE" : data.costCount.ToString();
		costIcon.sprite = UICommonSprites.Instance[data.resourceCost];

		// The price above and the delivery time below still use m_size, but all drop figures come
		// from the Bit definition.
		if (m_size == ChestSize.BitFTE)
		{
			// Fake the FTE chest
			data = ChestDefinitions.GetChest(ChestSize.Bit);
		}

		// Keyed by resource name, with the rarity name appended for rarity resources, e.g.
		// "blueprint" + "legendary"; values are the summed guaranteed counts and the highest
		// possible counts.
		Dictionary<string, int> minDrop = new Dictionary<string, int>();
		Dictionary<string, int> maxDrop = new Dictionary<string, int>();

		for (int i = 0; i < data.drops.Length; i++)
		{
			AddDropDataToDict(minDrop, maxDrop, data.drops[i]);
		}

		int min = 0;
		int max = 0;
		// Chests that need unlock time show their delivery time in this slot instead of a crafting
		// resource range.
		if (data.needsUnlockTime)
		{
			craftResourcesTitle.SetTerm("CHEST/DELIVERY_TIME");
			craftResourcesText.text = UIUtility.SecondsToTimeCharString(ChestDefinitions.GetChest(m_size).unlockTime, false, false, false, string.Empty, string.Empty);
			craftResourcesIcon.enabled = false;
		}
		else
		{
			craftResourcesTitle.SetTerm("RESOURCES/crafting_resources");
			// Sums the ranges of the six crafting materials; e.g. moonbit 10-20 plus bow 0-2 gives
			// "10 - 22".
			int total_min = 0;
			int total_max = 0;

			// only count crafting materials.
			List<ResourceType> craftMatTypes = new List<ResourceType>() { ResourceType.moonbit, ResourceType.bow, ResourceType.briefcase, ResourceType.cape, ResourceType.jetpack, ResourceType.scarf };
			foreach (ResourceType matType in craftMatTypes)
			{
				GetMinMaxValue(minDrop, maxDrop, matType.ToString(), out min, out max);
				total_min += min;
				total_max += max;
			}


			craftResourcesText.text = total_min + " - " + total_max;
			craftResourcesIcon.enabled = true;
		}
		ResourceType bpType = ResourceType.blueprint;
		Rarity[] rarities = (Rarity[])Enum.GetValues(typeof(Rarity));

		int bp_min = 0;
		int bp_max = 0;
		// Blueprint ranges are summed over every rarity key, then the switch adds the bare
		// "blueprint" key, which is where weighted drops store their counts because they carry no
		// rarity.
		for (int i = 0; i < rarities.Length; i++)
		{
			min = max = 0;
			GetMinMaxValue(minDrop, maxDrop, bpType.ToString() + rarities[i].ToString(), out min, out max);
			bp_min += min;
			bp_max += max;
		}

		switch (bpType)
		{
			case ResourceType.blueprint:
				min = max = 0;
				GetMinMaxValue(minDrop, maxDrop, bpType.ToString(), out min, out max);
				bp_min += min;
				bp_max += max;
				break;
		}

		if (bp_min == 0 && bp_max == 0)
		{
			blueprintRoot.SetActive(false);
		}
		else
		{
			// Bit chests show a min-max range; other sizes show only the guaranteed count behind a
			// small x.
			if (m_size == ChestSize.Bit || m_size == ChestSize.BitFTE)
			{
				blueprintCountText.text = bp_min + " - " + bp_max;
			}
			else
			{
				blueprintCountText.text = "<size=75%>x</size>" + bp_min;
			}
		}

		ResourceType cardType = ResourceType.captaincard;

		int card_min = 0;
		int card_max = 0;
		for (int i = 0; i < rarities.Length; i++)
		{
			min = max = 0;
			GetMinMaxValue(minDrop, maxDrop, cardType.ToString() + rarities[i].ToString(), out min, out max);
			card_min += min;
			card_max += max;
		}

		switch (cardType)
		{
			case ResourceType.captaincard:
				min = max = 0;
				GetMinMaxValue(minDrop, maxDrop, cardType.ToString(), out min, out max);
				card_min += min;
				card_max += max;
				break;
		}

		if (card_min == 0 && card_max == 0)
		{
			cardRoot.SetActive(false);
		}
		else
		{
			// Bit chests show "up to" the maximum, other sizes the guaranteed minimum.
			if (m_size == ChestSize.Bit || m_size == ChestSize.BitFTE)
			{
				cardCountText.text = "<size=75%>up to </size>" + card_max;
			}
			else
			{
				cardCountText.text = "<size=75%>x</size>" + card_min;
			}
		}

		min = max = 0;
		GetMinMaxValue(minDrop, maxDrop, ResourceType.blueprint.ToString() + Rarity.legendary.ToString(), out min, out max);
		// A legendary item qualifies for the showcase only when guaranteed, that is when its
		// minimum is above zero.
		bool hasLegendaryBP = min > 0;

		min = max = 0;
		GetMinMaxValue(minDrop, maxDrop, ResourceType.captaincard.ToString() + Rarity.legendary.ToString(), out min, out max);
		bool hasLegendaryCard = min > 0;

		// A legendary blueprint takes precedence; a legendary card is showcased only when no
		// legendary blueprint is guaranteed.
		if (hasLegendaryBP)
		{
			showcaseIcon.sprite = UICommonSprites.Instance.GetClothSpriteForRarity(Rarity.legendary);
			showcaseTypeText.SetTerm("RESOURCES/blueprint");
		}
		else if (hasLegendaryCard)
		{
			showcaseIcon.sprite = UICommonSprites.Instance.GetCardSpriteForRarity(Rarity.legendary);
			showcaseTypeText.SetTerm("RESOURCES/captaincard");
		}
		else
		{
			// Remove the showcase item
			showcaseRoot.SetActive(false);
		}

		// Display Icons, Rarest First
		int iRarityCount = Enum.GetValues(typeof(Rarity)).Length;
		int displayIndex = 0;

		// Walks from the highest rarity index down, casting each index to Rarity, so the rarest
		// entries claim slots first.
		for (int iRare = iRarityCount - 1; iRare >= 0; iRare--)
		{
			Rarity r = (Rarity)iRare;

			int tbp_min, tbp_max, tcard_min, tcard_max;
			GetMinMaxValue(minDrop, maxDrop, ResourceType.blueprint.ToString() + r.ToString(), out tbp_min, out tbp_max);
			GetMinMaxValue(minDrop, maxDrop, ResourceType.captaincard.ToString() + r.ToString(), out tcard_min, out tcard_max);

			// The item already in the showcase is left out of the list: a legendary blueprint
			// always, a legendary card only when it is the showcased one.
			bool tbp = tbp_min > 0 && !(r == Rarity.legendary && hasLegendaryBP);
			bool tcard = tcard_min > 0 && !(r == Rarity.legendary && !hasLegendaryBP && hasLegendaryCard);

			if (tbp)
			{
				// The target slot counts back from the end: with 4 slots, the first shown item
				// goes to slot 3 and the second to slot 2.
				if (DisplayContainedItem(r, ResourceType.blueprint, tbp_min, (dropItems.Length-1) - displayIndex))
				{
					displayIndex++;
				}
			}

			if (tcard)
			{
				if (DisplayContainedItem(r, ResourceType.captaincard, tcard_min, (dropItems.Length - 1) - displayIndex))
				{
					displayIndex++;
				}
			}

			// Max item drops -- update as necessary but always compare
			if (displayIndex >= dropItems.Length)
			{
				break;
			}
		}

		// Hack to remove whitespace at the start of the list if there are less items to show
		if (displayIndex > 0)
		{
			// Hides the unused slots at the start; with 4 slots and 2 shown, slots 0 and 1 are
			// hidden.
			for (int i = 0; i < dropItems.Length - displayIndex; i++)
			{
				dropItems[i].gameObject.SetActive(false);
			}
		}
		else
		{
			// If no drop items were shown, remove the entire complex
			dropItemsRoot.SetActive(false);
		}

		// Bit chests hide the drop list whatever was filled, and their buy button takes the blue
		// sprite.
		if (m_size == ChestSize.Bit || m_size == ChestSize.BitFTE)
		{
			dropItemsRoot.SetActive(false);
			costButtonImage.sprite = blueButtonSprite;
		}

		// The divider shows only when the drop list or the showcase sits below it.
		dividerImg.enabled = dropItemsRoot.activeSelf || showcaseRoot.activeSelf;

		if (m_size == ChestSize.BitFTE)
		{
			fteFinger.alpha = 1;
		}
	}

	/// <summary>
	/// Returns true only when the slot exists and the type is blueprint or card, so the caller
	/// advances its index only for slots actually filled.
	/// </summary>
	private bool DisplayContainedItem(Rarity r, ResourceType rt, int count, int displayIndex)
	{
		if (displayIndex < 0 || displayIndex >= dropItems.Length)
		{
			return false;
		}

		ChestInfoItem item = dropItems[displayIndex];

		bool showItem = false;
		if (rt == ResourceType.blueprint)
		{
			item.ShowBlueprint(r, count);
			showItem = true;
		}
		else if (rt == ResourceType.captaincard)
		{
			item.ShowCard(r, count);
			showItem = true;
		}
		return showItem;
	}

	/// <summary>
	/// Keys missing from either dictionary read as zero.
	/// </summary>
	private void GetMinMaxValue(Dictionary<string, int> minDrop, Dictionary<string, int> maxDrop, string key, out int min, out int max)
	{
		min = 0;
		max = 0;
		minDrop.TryGetValue(key, out min);
		maxDrop.TryGetValue(key, out max);
	}

	/// <summary>
	/// Drops flagged hideInUI add nothing; single drops add one roll entry, and weighted selects
	/// add per-type ranges.
	/// </summary>
	private void AddDropDataToDict(Dictionary<string, int> minDrop, Dictionary<string, int> maxDrop, ChestDropData data)
	{
		if (minDrop == null)
		{
			minDrop = new Dictionary<string, int>();
		}

		if (maxDrop == null)
		{
			maxDrop = new Dictionary<string, int>();
		}

		if (!data.hideInUI)
		{
			if (data.dropStyle == ChestDropData.DropStyle.SingleDrop)
			{
				if (data.rollData != null)
				{
					AddRollDataToDict(minDrop, maxDrop, data.rollData, data.useRollChance);
				}
			}
			else if (data.dropStyle == ChestDropData.DropStyle.WeightedSelect)
			{
				AddWeightedRollDataToDict(minDrop, maxDrop, data);
			}
		}
	}

	/// <summary>
	/// Adds stackMin only for drops that are not chance-based, so a rolled drop raises only the
	/// maximum; stackMax is always added to the same key.
	/// </summary>
	private void AddRollDataToDict(Dictionary<string, int> minDrop, Dictionary<string, int> maxDrop, ChestRollData rollData, bool isRolled)
	{
		if (rollData.resourceType != ResourceType.none)
		{
			string key = rollData.resourceType.ToString();
			if (rollData.ResourceTypeHasRarity())
			{
				key += rollData.DropRarity.ToString();
			}


			int minValue = 0;
			int maxValue = 0;
			minDrop.TryGetValue(key, out minValue);
			maxDrop.TryGetValue(key, out maxValue);

			if (!isRolled)
			{
				minDrop[key] = minValue + rollData.stackMin;
			}
			maxDrop[key] = maxValue + rollData.stackMax;
		}
	}

	/// <summary>
	/// Per resource type, the minimum is the smallest stackMin times childSelectCount and the
	/// maximum the largest stackMax times childSelectCount; e.g. childSelectCount 2 with moonbit
	/// children of 3-4 and 5-10 gives 6 and 20. Results are added under the bare type name, with no
	/// rarity.
	/// </summary>
	private void AddWeightedRollDataToDict(Dictionary<string, int> minDrop, Dictionary<string, int> maxDrop, ChestDropData dropData)
	{
		Dictionary<ResourceType, int> resourceMin = new Dictionary<ResourceType, int>();
		Dictionary<ResourceType, int> resourceMax = new Dictionary<ResourceType, int>();

		for (int i = 0; i < dropData.childDrops.Count; ++i)
		{
			ResourceType type = dropData.childDrops[i].resourceType;
			if (type != ResourceType.none)
			{
				// With useRollChance set, no minimum is recorded for any type, so those types add
				// only to the maximum.
				if (!dropData.useRollChance)
				{
					if (resourceMin.ContainsKey(type))
					{
						int oldValue = resourceMin[type];
						int newValue = dropData.childDrops[i].stackMin * dropData.childSelectCount;

						resourceMin[type] = Math.Min(oldValue, newValue);
					}
					else
					{
						resourceMin[type] = dropData.childDrops[i].stackMin * dropData.childSelectCount;
					}
				}

				int oldMaxValue = 0;
				resourceMax.TryGetValue(type, out oldMaxValue);
				int newMaxValue = dropData.childDrops[i].stackMax * dropData.childSelectCount;

				resourceMax[type] = Math.Max(oldMaxValue, newMaxValue);
			}
		}

		foreach (ResourceType k in resourceMin.Keys)
		{
			int oldMinValue = 0;
			minDrop.TryGetValue(k.ToString(), out oldMinValue);

			minDrop[k.ToString()] = oldMinValue + resourceMin[k];
		}

		foreach (ResourceType k in resourceMax.Keys)
		{
			int oldMaxValue = 0;
			maxDrop.TryGetValue(k.ToString(), out oldMaxValue);

			maxDrop[k.ToString()] = oldMaxValue + resourceMax[k];
		}
	}
}
