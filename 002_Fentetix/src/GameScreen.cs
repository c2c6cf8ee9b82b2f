/*
 * Builds and runs the main shop screen: a lobby, one station view per unlocked counter or a
 * barrier per locked one, floor tiles, conveyor trays and a marketer task. GenerateStations must
 * run before the screen is used, because it fills the controller and view lists that Update ticks
 * each frame. When the marketer task completes, it charges every counter and, if the cashier is
 * automated, restarts itself. Coffee craze entry and exit lock or free scrolling, switch every
 * controller, and stagger the counter views. Ability events from AbilityManager charge up the
 * cashier and captain characters.
 */
using Coffee.UIExtensions;
using DG.Tweening;
using Fentetix;
using Fentetix.Utility;
using M8;
using Sirenix.OdinInspector;

using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class GameScreen : MonoBehaviour
{
	public GameScreenLobby          lobby;

	[BoxGroup("Prefabs")] public GameObject stationPrefab;
	[BoxGroup("Prefabs")] public GameObject barrierPrefab;
	[BoxGroup("Prefabs")] public GameObject floorTilePrefab;
	[BoxGroup("Prefabs")] public GameObject trayPrefab;
	[BoxGroup("Prefabs")] public GameScreenTutorial     tutorialPrefab;
	[BoxGroup("Prefabs")] public GameScreenTutorialLight       tutorialLightPrefab;

	[BoxGroup("Layout")] public RectTransform       stationLayoutRoot;
	[BoxGroup("Layout")] public RectTransform       backgroundRect;
	[BoxGroup("Layout")] public RectTransform       mainContentRect;
	[BoxGroup("Layout")] public RectTransform       conveyorBeltTransform;
	[BoxGroup("Layout")] public RectTransform counterStartTransform;
	[BoxGroup("Layout")] public RectTransform trayParentTransform;
	[BoxGroup("Arrows")] public Image               upArrow;
	[BoxGroup("Arrows")] public Image               downArrow;
	[BoxGroup("Arrows")] public Button              upButton;
	[BoxGroup("Arrows")] public Button downButton;
	public FentetixScrollRect FentetixScrollRectInstance;

	[NonSerialized] public MarketerController marketerController;

	/// <summary>
	/// Views and controllers are appended together in AddViewForStation and cleared together in
	/// GenerateStations, so index i in m_views and m_counterControllers refers to the same counter.
	/// </summary>
	private List<ConveyorView>            m_conveyorViews     = new List<ConveyorView>();
	/// <summary>
	/// Every controller here is ticked in Update: counters, locked-station controllers, conveyors
	/// and the marketer.
	/// </summary>
	private List<BaseController>          m_controllers       = new List<BaseController>();
	private List<CounterView>             m_views             = new List<CounterView>();
	private List<BarrierView>             m_barriers          = new List<BarrierView>();

	private List<ConveyorController>      m_conveyorController = new List<ConveyorController>();
	private List<CounterController>       m_counterControllers = new List<CounterController>();

	/// <summary>
	/// Local Y that the main content tweens to while a coffee craze is running.
	/// </summary>
	private float PositionYForCoffeeCrazeScroll = 150;

	private float m_floorTileHeight;
	private float m_stationHeight;
	private float m_lockedStationInitialXPosition;

	/// <summary>
	/// Only the first GameScreen to wake becomes the instance; Awake destroys any later copy.
	/// </summary>
	private static GameScreen s_instance;
	public static GameScreen Instance { get { return s_instance; } }

	private bool m_shoutAnimReady = true;

	// ================================================================== //

	private void Awake()
	{
		if (null != s_instance)
		{
			Destroy(gameObject);
			return;
		}
		s_instance = this;
	}

	/// <summary>
	/// Tile and station heights come from the prefabs' LayoutElement preferred heights, and the
	/// floor-tile and arrow maths uses them later.
	/// </summary>
	public void Start()
	{
		MainGUI.ShowMenu(MainGUIConfig.NormalConfig);

		m_floorTileHeight = floorTilePrefab.GetComponent<LayoutElement>().preferredHeight;
		m_stationHeight = stationPrefab.GetComponent<LayoutElement>().preferredHeight;

		// Removing the handler before adding it keeps one subscription even if Start runs again.
		SingletonBehaviour<AbilityManager>.Instance.OnAbilityActive -= onAbilityActivate;
		SingletonBehaviour<AbilityManager>.Instance.OnAbilityActive += onAbilityActivate;

		SingletonBehaviour<AbilityManager>.Instance.OnAbilityCooldown -= onAbilityCooldown;
		SingletonBehaviour<AbilityManager>.Instance.OnAbilityCooldown += onAbilityCooldown;
	}

	/// <summary>
	/// Controllers have no Unity update of their own, so they advance only through this loop.
	/// </summary>
	void Update()
	{
		for (int i = 0; i < m_controllers.Count; i++)
		{
			m_controllers[i].Update(Time.deltaTime);
		}
	}

	/// <summary>
	/// Runs when the marketer task completes. The cashier rate times the task duration gives the
	/// money on offer, and each counter is charged the smaller of that and its own
	/// finishTaskAmount. For example, a rate of 5 and the 2.0 duration set in GenerateStations give
	/// 10; a counter whose finishTaskAmount is 8 is charged 8. When the cashier is not automated,
	/// only a particle flies to counter 0 and the task is not restarted. When it is automated, the
	/// task restarts, which forms a loop with OnComplete.
	/// </summary>
	public void GenerateCustomerForStation()
	{
		double cashierRate = ValueConstants.GetValue(1, SaveData.CurrentShop.cashierLevel, StationType.Cashier, StatType.Rate);
		double totalMoneyMade = cashierRate * marketerController.task.totalTimeRequired;

		for (int i = 0; i < m_counterControllers.Count; i++)
		{
			CounterController counterController = m_counterControllers[i];
			CounterData dtc = counterController.data;

			double amt = dtc.coffeeMachineData.finishTaskAmount;
			double amtMade = Math.Min(amt, totalMoneyMade);

			counterController.IncreaseCustomerCharge(amtMade);
		}

		if (!SaveData.CurrentShop.cashierAutomated)
		{
			CounterView cv = GetCounterViewForIndex(0);
			if (null != cv)
			{
				//trigger cashier particle
				FlowParticleManager.SpawnFlowParticleSequence(lobby.cashierManagerUnlockRoot, cv.customerFlowRoot, UICommonSprites.Instance.boostSurgeSprite);
			}
		}
		else
			marketerController.task.StartTask();
	}

	/// <summary>
	/// Reads the equipped captain's card and asks AbilityManager to activate its ability. This does
	/// nothing when no captain is equipped or the card has no ability.
	/// </summary>
	public void OnAbilityActivate()
	{
		if (!string.IsNullOrEmpty(SaveData.CurrentShop.equippedCaptain))
		{
			CardData data = CardManager.GetCardForId(SaveData.CurrentShop.equippedCaptain);
			if (AbilityEnum.none != data.ability)
			{
				SingletonBehaviour<AbilityManager>.Instance.ActivateAbility(data);
			}
		}
	}

	/// <summary>
	/// Handles AbilityManager's activation event. Cashiers charge up only for instant_ordering, but
	/// the captain charges up for any ability.
	/// </summary>
	public void onAbilityActivate(AbilityEnum abilityActivated)
	{
		if (abilityActivated == AbilityEnum.instant_ordering)
		{
			foreach (var item in m_views)
			{
				item.m_cashierCharacter.ChargeUp(true);
			}
		}
		if (null != lobby.captainCharacter)
			lobby.captainCharacter.ChargeUp(true);
	}

	public void onAbilityCooldown(AbilityEnum abilityActivated)
	{
		if (abilityActivated == AbilityEnum.instant_ordering)
		{
			foreach (var item in m_views)
			{
				item.m_cashierCharacter.ChargeUp(false);
			}
		}
		if (null != lobby.captainCharacter)
			lobby.captainCharacter.ChargeUp(false);
	}

	/// <summary>
	/// Returns early when there is no card or no ability view. The view is shown only when the card
	/// has an ability, and its status and icon are refreshed first.
	/// </summary>
	public void SetupAbility(CardData cardData)
	{
		if (cardData == null || lobby.abilityView == null)
		{
			return;
		}
		if (AbilityEnum.none != cardData.ability)
		{
			lobby.abilityView.UpdateAbilityStatus(cardData.ability);
			lobby.abilityView.UpdateAbilityIcon();
		}
		lobby.abilityView.gameObject.SetActive(!(cardData.ability == AbilityEnum.none));
	}

	public CharacterView GetCaptain()
	{
		return lobby.captainCharacter;
	}
	public void UpdateView()
	{
		CreateConveyorsBasedOnLevel();
	}

	[Button]
	public void SetupCoffeeCraze()
	{
		SetScrollState(false); // Disables it so user can't scroll the screen during the coffee craze
		ScrollToPosition(PositionYForCoffeeCrazeScroll, 0.25f, 1);

		for (int i = 0; i < m_controllers.Count; i++)
		{
			m_controllers[i].EnterCoffeeCraze();
		}

		for (int i = 0; i < m_views.Count; i++)
		{
			DelayEnterCoffeeCraze(i * 0.1f, m_views[i]);
		}
	}

	private void SetScrollState(bool shouldScroll)
	{
		FentetixScrollRectInstance.enabled = shouldScroll;
		SetArrowState(shouldScroll);
	}

	/// <summary>
	/// The arrows work only while scrolling is allowed and GetLowestUnlockedCounter returns at
	/// least 4, meaning the first five stations are unlocked in an unbroken run.
	/// </summary>
	private void SetArrowState(bool shouldScroll)
	{
		bool shouldSelect = GetLowestUnlockedCounter() >= 4;
		upArrow.enabled = shouldScroll && shouldSelect;
		downArrow.enabled = shouldScroll && shouldSelect;

		upButton.interactable = shouldScroll && shouldSelect;
		downButton.interactable = shouldScroll && shouldSelect;
	}
	private void ScrollToPosition(float yPosition, float delay, float duration = 1)
	{
		mainContentRect.DOLocalMoveY(yPosition, duration).SetDelay(delay).SetEase(Ease.Linear);
	}

	private void DelayEnterCoffeeCraze(float time, CounterView cv)
	{
		CoroutineUtil.SimpleTimer(time, () =>
		{
			cv.EnterCoffeeCraze();
		});
	}

	[Button]
	public void EndCoffeeCraze()
	{
		for (int i = 0; i < m_controllers.Count; i++)
		{
			m_controllers[i].ExitCoffeeCraze();
		}

		for (int i = 0; i < m_views.Count; i++)
		{
			DelayExitCoffeeCraze(i * 0.1f, m_views[i]);
		}

		// tween conveyor belts back to their normal position
		foreach (var item in m_conveyorViews)
		{
			item.selfRectTransform.DOLocalMoveX(0, 1).SetEase(Ease.OutBack);
		}

		SetScrollState(true);
		ScrollToPosition(0, 0.25f, 1);
	}

	private void DelayExitCoffeeCraze(float time, CounterView cv)
	{
		CoroutineUtil.SimpleTimer(time, () =>
		{
			cv.ExitCoffeeCraze();
		});
	}

	/// <summary>
	/// Rebuilds the whole screen from p_data in order. The lobby spawns at sibling index 1, station
	/// and barrier views are created, and floor tiles are updated once rather than per station.
	/// Conveyors and the marketer come next, followed by the tutorial. The tutorial reads conveyor
	/// index 0, so the conveyor level must give at least one collector.
	/// </summary>
	public void GenerateStations(List<CounterController> p_data)
	{
		// Spawn a lobby view
		GameObject go = Instantiate(ShopSkinManager.currSkin.lobbyPrefab, mainContentRect);
		GameScreenLobby lobbyView = go.GetComponent<GameScreenLobby>();

		go.transform.SetSiblingIndex(1);

		lobby = lobbyView;
		lobby.Init();
		lobby.SetupCaptain(SaveData.CurrentShop.equippedCaptain);
		lobby.SetupCashierManager(null);

		// The controller list is replaced rather than cleared, so controllers registered by an
		// earlier call stop being ticked.
		m_controllers = new List<BaseController>();
		m_counterControllers.Clear();

		m_conveyorController.Clear();

		for (int i = 0; i < m_views.Count; i++)
		{
			Destroy(m_views[i].gameObject);
		}
		m_views.Clear();

		// Locked and unlocked stations share stationLayoutRoot, so their creation order sets their
		// vertical order.
		for (int i = 0; i < p_data.Count; i++)
		{
			CounterController           stationData = p_data[i];
			if (stationData.data.isUnlocked)
			{
				AddViewForStation(stationData, false);
			}
			else
			{
				AddBarrierForStaion(stationData, false);
			}
		}
		UpdateFloorTiles();
		for (int i = 0; i < m_conveyorViews.Count; i++)
		{
			Destroy(m_conveyorViews[i].gameObject);
		}
		m_conveyorViews.Clear();
		CreateConveyorsBasedOnLevel();

		marketerController = new MarketerController();
		marketerController.AssignShop(SaveData.CurrentShop);
		// The 2.0 s duration is also the multiplier in GenerateCustomerForStation's money
		// calculation.
		marketerController.task.totalTimeRequired = 2.0f;
		lobby.marketerTaskView.AssignModel(marketerController.task);
		marketerController.task.OnComplete += GenerateCustomerForStation;
		m_controllers.Add(marketerController);

		if (SaveData.CurrentShop.cashierAutomated)
			marketerController.task.StartTask();


		// tutorial
		if (SaveData.CurrentShop.ShopID == "youngstown" && SaveData.CurrentShop.prestigeLevel < 1)
		{
			GameScreenTutorial tutorial = Instantiate(tutorialPrefab.gameObject, transform).GetComponent<GameScreenTutorial>();
			tutorial.StartTutorial(this, m_conveyorController[0], m_conveyorViews[0]);
		}
		else
		{
			GameScreenTutorialLight tutorial = Instantiate(tutorialLightPrefab.gameObject, transform).GetComponent<GameScreenTutorialLight>();
			tutorial.StartTutorial(this, m_conveyorController[0], m_conveyorViews[0]);
		}

		CurrencyManager.FireMoneyChanged(0);

		// Conveyors were just created to the expected count, so this adds trays only if that count
		// has changed since.
		UpdateView();

		// Conveyors that exist at this point get the unload handler. Conveyors created later
		// through UpdateView are subscribed when they are created.
		foreach (var item in m_conveyorController)
		{
			item.OnUnloadFinishWithCurrency -= OnConveyorUnload;
			item.OnUnloadFinishWithCurrency += OnConveyorUnload;
		}

		SetArrowState(true);
	}

	/// <summary>
	/// Returns null when the barrier is not tracked here. Tutorial pieces are moved onto the screen
	/// so they survive the barrier's destruction. The sibling index is read first so the new
	/// station takes the barrier's slot. The controller is removed because AddViewForStation adds
	/// it again, which would otherwise make it tick twice. The barrier for the next tier is then
	/// refreshed.
	/// </summary>
	public CounterView ReplaceBarrierWithStation(BarrierView bv, CounterController cc)
	{
		if (!m_barriers.Contains(bv))
			return null;

		// Try to move any tutorial pieces to the game screen instead of deleting it.
		TutorialBehaviour[] tutorialBehaviours = bv.transform.GetComponentsInChildren<TutorialBehaviour>(true);
		if (tutorialBehaviours != null)
		{
			for (int i = 0; i < tutorialBehaviours.Length; i++)
			{
				tutorialBehaviours[i].transform.SetParent(this.gameObject.transform);
			}
		}

		int index = bv.transform.GetSiblingIndex();
		m_barriers.Remove(bv);
		m_controllers.Remove(cc);
		Destroy(bv.gameObject);

		// update the barrier after this
		BarrierView nextBv = GetBarrierViewForTier(cc.data.tier + 1);
		if (null != nextBv)
			nextBv.UpdateView();

		return AddViewForStation(cc, false, index);
	}

	/// <summary>
	/// A barrier's controller is ticked like any other, but it is not added to
	/// m_counterControllers, so it is never charged for customers.
	/// </summary>
	private void AddBarrierForStaion(CounterController p_data, bool p_updateFloor = true)
	{
		GameObject go = Instantiate(barrierPrefab);
		BarrierView    view = go.GetComponent<BarrierView>();

		view.transform.SetParent(stationLayoutRoot);

		// Only X and Z are reset; Y is left to the layout group.
		var pos = view.transform.localPosition;
		pos.x = 0;
		pos.z = 0;
		view.transform.localPosition = pos;
		go.transform.localScale = Vector3.one;

		view.AssignController(p_data);

		m_controllers.Add(p_data);
		m_barriers.Add(view);

		if (p_updateFloor)
			UpdateFloorTiles();
	}

	/// <summary>
	/// A p_index of -1 appends the station at the end of the layout; a value of 0 or more places it
	/// at that sibling slot.
	/// </summary>
	private CounterView AddViewForStation(CounterController p_data, bool p_updateFloor = true, int p_index = -1)
	{
		GameObject go = Instantiate(stationPrefab);
		CounterView    view = go.GetComponent<CounterView>();

		view.transform.SetParent(stationLayoutRoot);
		if (p_index >= 0)
		{
			view.transform.SetSiblingIndex(p_index);
		}

		var pos = view.transform.localPosition;
		pos.x = 0;
		pos.z = 0;
		view.transform.localPosition = pos;
		go.transform.localScale = Vector3.one;

		view.AssignModel(p_data);
		view.lineView.OnExitLine -= OnCharacterExitLine;
		view.lineView.OnExitLine += OnCharacterExitLine;

		m_controllers.Add(p_data);
		m_views.Add(view);
		m_counterControllers.Add(p_data);

		if (p_updateFloor)
			UpdateFloorTiles();

		//activate up and down arrows
		if (GetLowestUnlockedCounter() >= 4)
		{
			upArrow.enabled = true;
			downArrow.enabled = true;

			upButton.interactable = true;
			downButton.interactable = true;
		}

		const int trayPadding = 60;
		// The belt is the stations' total height plus 60, but at least 2.5 station heights. With a
		// 200 station height and 3 views, that is max(500, 660) = 660.
		conveyorBeltTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(m_stationHeight * 2.5f, m_stationHeight * m_views.Count + trayPadding));

		// Locked stations get the middle and under materials applied to their children.
		// GenerateStations only passes unlocked ones, so this applies to other callers.
		if (!view.m_controller.data.isUnlocked)
		{
			var layerMaterials = new Dictionary<UIMaterialSwitchHelper.MaterialLayer, Material>()
			{
				{ UIMaterialSwitchHelper.MaterialLayer.Middle, view.middleMaterial },
				{ UIMaterialSwitchHelper.MaterialLayer.Under, view.underMaterial }
			};
			UIMaterialSwitchHelper.SetLayerMaterialForChildren(view.transform, layerMaterials);
		}

		return view;
	}

	/// <summary>
	/// The layout is rebuilt first so the content height is current. Tiles cover the gap plus 3
	/// extra. For example, content 2000, background 1500 and tile 200 give ceil(2.5) + 3 = 6 tiles.
	/// Tiles are only added here, never removed.
	/// </summary>
	private void UpdateFloorTiles()
	{
		LayoutRebuilder.ForceRebuildLayoutImmediate(mainContentRect);

		//add tiles
		if (backgroundRect.rect.height < mainContentRect.rect.height)
		{
			var heightDifference = mainContentRect.rect.height - backgroundRect.rect.height;
			int tilesToSpawn = Mathf.CeilToInt(heightDifference / m_floorTileHeight) + 3;
			for (int i = 0; i < tilesToSpawn; ++i)
			{
				Instantiate(floorTilePrefab, backgroundRect);
			}
		}
	}

	public void CashierFTECheckHand()
	{
		CounterData maxUnlocked = null;
		for (int i = SaveData.CurrentShop.stations.Count - 1; i >= 0; --i)
		{
			maxUnlocked = SaveData.CurrentShop.stations[i];
		}
	}

	/// <summary>
	/// The top line accepts a character while it holds 4 or fewer, so it fills to 5. Characters
	/// beyond that go back to the pool. Line movement waits while a craze is active.
	/// </summary>
	private void OnCharacterExitLine(CharacterView cv)
	{
		int len = lobby.topLineView.NumLineCharacters;
		if (len <= 4)
		{
			lobby.topLineView.AddCharacterToLine(cv);

			if (!SingletonBehaviour<CrazeManager>.Instance.IsCrazeEventActive())
				lobby.topLineView.MoveLineCharacters(false, true);
		}
		else
		{
			PoolController.ReleaseAuto(cv.transform);
		}
	}

	/// <summary>
	/// Shows the upgrade popup for the cashier at its current level. It does nothing during a craze
	/// or if the popup fails to open.
	/// </summary>
	public void OnCashierUpgrade()
	{
		if (!SingletonBehaviour<CrazeManager>.Instance.IsCrazeEventActive())
		{
			UpgradePopup popup = UIScreenManager.Instance.Show<UpgradePopup>();
			if (null != popup)
			{
				BaseModel bm = new BaseModel();
				bm.stationType = StationType.Cashier;
				bm.level = SaveData.CurrentShop.cashierLevel;
				popup.SetBaseModel(bm);
			}
		}
	}

	public void OnConveyorUpgrade()
	{
		if (!SingletonBehaviour<CrazeManager>.Instance.IsCrazeEventActive())
		{
			UpgradePopup popup = UIScreenManager.Instance.Show<UpgradePopup>();
			if (null != popup)
			{
				popup.SetBaseModel(SaveData.CurrentShop.conveyor);
			}
		}
	}

	#region Arrows
	public void OnUpArrow()
	{
		mainContentRect.DOLocalMoveY(0, 0.6f).SetEase(Ease.OutExpo);
	}

	/// <summary>
	/// Scrolls to the last unlocked station's height, plus one more station unless every station is
	/// already unlocked. For example, with index 2 of 6 stations, the target is 3 × station height.
	/// </summary>
	public void OnDownArrow()
	{
		int index = GetLowestUnlockedCounter();

		//move a bit if you got all counters unlocked
		index += index == SaveData.CurrentShop.stations.Count - 1 ? 0 : 1;

		mainContentRect.DOLocalMoveY(index * m_stationHeight, 0.6f).SetEase(Ease.OutExpo);
	}
	#endregion Arrows

	#region Views
	/// <summary>
	/// Returns null for any index outside m_views, for example counter 0 before any station exists.
	/// </summary>
	public CounterView GetCounterViewForIndex(int p_index)
	{
		if (p_index >= 0 && p_index < m_views.Count)
			return m_views[p_index];

		return null;
	}

	public BarrierView GetBarrierViewForTier(int p_tier)
	{
		for (int i = 0; i < m_barriers.Count; ++i)
		{
			if (m_barriers[i].tier == p_tier)
				return m_barriers[i];
		}

		return null;
	}

	public ConveyorView GetConveyorForIndex(int p_index)
	{
		if (p_index >= 0 && p_index < m_conveyorViews.Count)
			return m_conveyorViews[p_index];

		return null;
	}


	#endregion Views

	#region Conveyor
	public void StartConveyors()
	{
		for (int i = 0; i < m_conveyorController.Count; ++i)
		{
			m_conveyorController[i].StartConveyor();
		}
	}

	void OnConveyorUnload(double moneyMade)
	{
		if (moneyMade <= 0)
			return;

		lobby.GiveConveyorOrder();
	}


	/// <summary>
	/// Adds trays only when the level's collector count exceeds the current count; a zero or
	/// negative difference creates nothing, and no tray is ever removed here. Automated conveyors
	/// start immediately.
	/// </summary>
	void CreateConveyorsBasedOnLevel()
	{
		// num of conveyor required for this level
		int expectedConveyorCount = ValueConstants.GetCollectorCount(SaveData.CurrentShop.conveyor.level);
		int currentConveyorCount = m_conveyorController.Count;
		int diff = expectedConveyorCount - currentConveyorCount;

		for (int i = 0; i < diff; ++i)
		{
			//create new conveyor
			ConveyorController cc = new ConveyorController(SaveData.CurrentShop.conveyor);
			ConveyorView cv = SpawnConveyor();
			cv.AssignData(cc, this);
			m_conveyorViews.Add(cv);
			m_conveyorController.Add(cc);
			m_controllers.Add(cc);
			cc.OnUnloadFinishWithCurrency -= OnConveyorUnload;
			cc.OnUnloadFinishWithCurrency += OnConveyorUnload;

			//continue spawning from there
			if (cc.data.isAutomated)
				cc.StartConveyor();
		}
	}

	/// <summary>
	/// Each tray is parented under trayParentTransform and placed at X 0, at its own startOffset in
	/// Y.
	/// </summary>
	private ConveyorView SpawnConveyor()
	{
		GameObject newTray = Instantiate<GameObject>(trayPrefab, trayParentTransform);
		var obj = newTray.GetComponent<ConveyorView>();
		RectTransform rt = newTray.transform as RectTransform;
		rt.anchoredPosition = new Vector2(0, obj.startOffset);
		return obj;
	}

	/// <summary>
	/// Starts every conveyor controller, as StartConveyors does.
	/// </summary>
	public void StartAllConveyors()
	{
		for (int i = 0; i < m_conveyorController.Count; ++i)
		{
			m_conveyorController[i].StartConveyor();
		}
	}
	#endregion Conveyor


	/// <summary>
	/// Only employee-outfit and RANDOM sources cause a refresh; other sources are ignored.
	/// </summary>
	public void RefreshOutfitsForSource(WearableSource wSource)
	{
		if (wSource == WearableSource.EmployeeOutfit || wSource == WearableSource.RANDOM)
		{
			RefreshEmployeeOutfits();
		}
	}

	/// <summary>
	/// The cashier manager gets the shop outfit using its cached character details, and then the
	/// megaphone is put on top of it. Station views that have been destroyed are skipped.
	/// </summary>
	public void RefreshEmployeeOutfits()
	{
		if (null == lobby)
			return;

		CharacterDetails characterDetails = null;
		if (lobby.cashierManagerCharacter != null)
		{
			characterDetails = lobby.cashierManagerCharacter.SpineHelperInstance.GetCharacterDetails();
			lobby.cashierManagerCharacter.SetupOutfitWithCache(SaveData.CurrentShop.employeeOutfit, characterDetails, false, false, false);
			lobby.cashierManagerCharacter.SpineHelperInstance.SetOutfitSingle(WearableManagerData.Instance.MegaPhoneResource, true);
		}

		for (int i = 0; i < m_views.Count; i++)
		{
			if (m_views[i] != null)
				m_views[i].RefreshEmployeeOutfits(SaveData.CurrentShop.employeeOutfit);
		}
	}


	/// <summary>
	/// Returns a new list on each call, holding the employees of each station view in layout order.
	/// </summary>
	public List<CharacterView> GetAllEmployees()
	{
		List<CharacterView> allEmployees = new List<CharacterView>();
		for (int i = 0; i < m_views.Count; ++i)
		{
			allEmployees.AddRange(m_views[i].GetEmployeeCharacters());
		}
		return allEmployees;
	}

	/// <summary>
	/// Returns the index of the last station in the unbroken run of unlocked stations starting at
	/// index 0. Unlocked, unlocked, unlocked, locked gives 2. No stations, or a locked first
	/// station, gives 0.
	/// </summary>
	private int GetLowestUnlockedCounter()
	{
		// iterate up until you find the first locked index

		int unlockedIndex = 0;

		for (int i = 0; i < SaveData.CurrentShop.stations.Count; ++i)
		{
			CounterData countData = SaveData.CurrentShop.stations[i];
			if (!countData.isUnlocked)
				break;

			unlockedIndex = i;
		}

		return unlockedIndex;
	}
}
