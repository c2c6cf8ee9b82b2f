/*
 * Screen listing wearables in five tabs. Show refreshes the checked-visible lists, opens the
 * boutique menu, dims the boutique screen and starts the tutorial. ShowTab picks one
 * WearableManager list per tab, using the filtered list when the OnlyShowCheckedItems setting is
 * on, sorts it and hands it to the scroll controller. Selecting an item opens CraftPopup for that
 * wearable.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using EnhancedUI;
using Sirenix.OdinInspector;

public class CollectionPopup : UIScreenManager.UIScreen
{
	public UITabToggle[] tabToggles;
	public CollectionScrollController scrollController;
	public GameObject OnlyShowRoot;
	public GameObject OnlyShowCheckmark;
	public GameObject OnlyShowNoItemsInfo;
	public string fteOverride;

	public CollectionTutorial tutorial;
	public GameObject CloseButtonRoot;

	private CollectionItemView selectedCraftingItem = null;

	/// <summary>
	/// Static, so the last tab persists between popups; OnTabSelected compares against it, so
	/// picking the current tab does nothing.
	/// </summary>
	private static int tabSelected = 0;

	[SerializeField]
	[InfoBox("EDITOR: Below is simply a linkage to jump inside the below hierarchy", InfoMessageType.Info)]
	[Space(10f)]
	private GameObject CollectionItemCellShortcut;

	public static void CreatePopup(int tabIndex)
	{
		CollectionPopup screen = UIScreenManager.Instance.Show<CollectionPopup>();
		screen.ShowTab(tabIndex);
	}

	public static void TryRefresh()
	{
		CollectionPopup popup = UIScreenManager.Instance.GetScreenComponent<CollectionPopup>();
		
		if (popup != null)
		{
			popup.scrollController.RefreshActiveData();
		}
	}

	public override void Show()
	{
		// The visible lists are refreshed before base.Show so the filtered tabs reflect current
		// state.
		SingletonBehaviour<WearableManager>.Instance.UpdateALLWearableCheckVisibleLists();
		base.Show();
		MainGUI.ShowMenu(MainGUIConfig.BoutiqueConfig);
		AudioController.Play("craft_table_open");

		BoutiqueScreen bScreen = UIScreenManager.Instance.GetScreenComponent<BoutiqueScreen>();
		if (bScreen != null)
		{
			bScreen.ToggleUnderDeliveryBlackBG(true);
		}
		tutorial.StartTutorial();
	}

	protected override void OnDestroy()
	{
		AudioController.Play("craft_table_close");
		
		base.OnDestroy();
	}

	public void UpdateView()
	{
		for (int i = 0; i < tabToggles.Length; i++)
		{
			tabToggles[i].SetTab((i == tabSelected));
		}
		OnlyShowCheckmark.SetActive(SaveData.Instance.Setting_OnlyShowCheckedItems);
	}

	public void OnTabSelected(int tabIndex)
	{
		if (tabSelected != tabIndex)
		{
			ShowTab(tabIndex);
			AudioController.Play("craft_table_menus");
		}
	}

	private void ShowTab(int tabIndex)
	{
		// The range 0-4 matches the cases of GetWearableListForTabIndex, so its null default never
		// reaches the scroll controller; other indexes leave the view unchanged.
		if (tabIndex >= 0 && tabIndex <= 4)
		{
			tabSelected = tabIndex;
			UpdateView();

			SmallList<WearableData> data = GetWearableListForTabIndex(tabSelected, SaveData.Instance.Setting_OnlyShowCheckedItems);
			WearableManager.SortData(data);

			scrollController.SetData(data);
			// The no-items info appears only when the filter leaves the list empty.
			OnlyShowNoItemsInfo.SetActive(SaveData.Instance.Setting_OnlyShowCheckedItems && data.Count == 0);
		}
	}

	public void OnShowOwnedToggle()
	{
		SaveData.Instance.Setting_OnlyShowCheckedItems = !SaveData.Instance.Setting_OnlyShowCheckedItems;
		ShowTab(tabSelected);
	}

	public void SelectCollectionItem(CollectionItemView cView)
	{
		// A non-empty fteOverride limits selection to the wearable with exactly that name.
		if (!string.IsNullOrEmpty(fteOverride))
		{
			if (cView.wData.name != fteOverride)
			{
				return;
			}
		}

		selectedCraftingItem = cView;
		// Open the blueprint panel
		CraftPopup.CreatePopup(cView.wData);
	}

	private SmallList<WearableData> GetWearableListForTabIndex(int index, bool showOnlyChecked)
	{
		switch (index)
		{
			case 0:
				return showOnlyChecked ? SingletonBehaviour<WearableManager>.Instance.allDataCheckVisible : SingletonBehaviour<WearableManager>.Instance.allData;
			case 1:
				return showOnlyChecked ? SingletonBehaviour<WearableManager>.Instance.headDataCheckVisible : SingletonBehaviour<WearableManager>.Instance.headData;
			case 2:
				return showOnlyChecked ? SingletonBehaviour<WearableManager>.Instance.torsoDataCheckVisible : SingletonBehaviour<WearableManager>.Instance.torsoData;
			case 3:
				return showOnlyChecked ? SingletonBehaviour<WearableManager>.Instance.legDataCheckVisible : SingletonBehaviour<WearableManager>.Instance.legData;
			case 4:
				return showOnlyChecked ? SingletonBehaviour<WearableManager>.Instance.footDataCheckVisible : SingletonBehaviour<WearableManager>.Instance.footData;

			default:
				return null;
		}
	}
}
