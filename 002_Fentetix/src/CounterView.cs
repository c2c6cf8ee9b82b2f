/*
 * Drives the visuals of one counter lane from its CounterController: employee characters, the
 * customer line, drink sprites, the customer bill bar and the coffee-craze material swap.
 * AssignModel binds the task views and controller events, and a frame later spawns the employee
 * characters. Update calls UpdateView every frame to sync unlock state, cup sprites and texts.
 * Event handlers then animate characters and flow particles as the order and make tasks change
 * state. ConveyorView instances write their in-transit amounts into processingAmounts, and
 * UpdateView adds those to the machine's amount when choosing how many cups to show.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Fentetix;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CounterView : MonoBehaviour
{
  [BoxGroup("Roots", true, false, 0)]
  public GameObject unlockedRoot;
  [BoxGroup("Characters", true, false, 0)]
  public RectTransform cashierCharacterRoot;
  [BoxGroup("Characters", true, false, 0)]
  public RectTransform baristaCharacterRoot;
  [BoxGroup("Characters", true, false, 0)]
  public RectTransform managerCharacterRoot;
  [BoxGroup("Characters", true, false, 0)]
  public GameObject managerOutlineRoot;

  [BoxGroup("Flow particle", true, false, 0)]
  public RectTransform customerFlowRoot;
  [BoxGroup("Flow particle", true, false, 0)]
  public RectTransform cashierFlowRoot;
  [BoxGroup("Flow particle", true, false, 0)]
  public RectTransform pickupFlowRoot;
  [BoxGroup("Flow particle", true, false, 0)]
  public RectTransform coffeeFlowRoot;
  [BoxGroup("Flow particle", true, false, 0)]
  public RectTransform coffeePickupFlowRoot;

  [BoxGroup("FTE", true, false, 0)]
  public UIEffectFillHelper CashRegisterShine;
  [BoxGroup("FTE", true, false, 0)]
  public UIEffectFillHelper CoffeeMachineShine;
  [BoxGroup("FTE", true, false, 0)]
  public CanvasGroup BaristaUpgradeButtonCG;

  [BoxGroup("Materials", true, false, 0)]
  public Material underMaterial;
  [BoxGroup("Materials", true, false, 0)]
  public Material middleMaterial;

  public GameObject blockingFloorObjects;
  public GameObject topConnector;

  public StationView cashierView;
  public StationView coffeeView;

  public TaskView cashTaskView;
  public TaskView coffeeTaskView;

  public CharacterLineView lineView;

  public TransitionHelper crazeHelper;

  public UIUpgradeAvailabilityPip upgradePip;

  public ParticleSystem coffeeCloudSystem;

  public Image[] collectableSprite;
  public Image customerHealthRemaining;
  public CanvasGroup customerHealthViewCG;
  public TMPro.TextMeshProUGUI customerCashRemainingText;

  public TMPro.TextMeshProUGUI counterOrderCostText;
  public TMPro.TextMeshProUGUI laneNumberText;

  public UIMaterialSwitchHelper FloorOverInstance;
  /// <summary>
  /// The bound controller. UpdateView returns early while it, or its data, is null.
  /// </summary>
  public CounterController m_controller = null;

  /// <summary>
  /// Craze material copies shared by every counter. They are instantiated lazily, once, on first
  /// use.
  /// </summary>
  private static Material s_underMatInstance;
  private static Material s_midMatInstance;

  /// <summary>
  /// These stay null until the frame after AssignModel, and the manager stays null until one is
  /// assigned. Handlers therefore check for null before using them.
  /// </summary>
  public CharacterView m_cashierCharacter;
  public CharacterView m_baristaCharacter;
  public CharacterView m_managerCharacter;

  /// <summary>
  /// Keyed by conveyor: each ConveyorView stores the amount it has picked up but not yet processed.
  /// </summary>
  public Dictionary<ConveyorView, double> processingAmounts = new Dictionary<ConveyorView, double>();
  /// <summary>
  /// Reused four-element buffer for GetWorldCorners in IsViewInScreenBounds.
  /// </summary>
  private Vector3[] m_corners = new Vector3[4];

  public void AssignModel(CounterController p_model)
  {
    m_controller = p_model;
    upgradePip.tier = m_controller.data.tier;
    laneNumberText.text = m_controller.data.tier.ToString();
    // The tier makes each counter's craze tween id distinct.
    crazeHelper.tweenId = "counter" + p_model.data.tier;

    if (p_model.data.tier == 1)
    {
      blockingFloorObjects.SetActive(false);
    }

    customerCashRemainingText.text = string.Empty;

    cashierView.AssignData(m_controller.data.cashierData);
    coffeeView.AssignData(m_controller.data.coffeeMachineData);

    cashTaskView.AssignModel(m_controller.orderTask);
    coffeeTaskView.AssignModel(m_controller.makeTask);

    // Each handler is removed before it is added, so calling AssignModel again does not register
    // it twice.
    m_controller.OnCustomerServed -= OnOrderComplete;
    m_controller.OnCustomerServed += OnOrderComplete;

    m_controller.orderTask.OnStateChange -= OnCashierStateChange;
    m_controller.orderTask.OnStateChange += OnCashierStateChange;

    m_controller.makeTask.OnStateChange -= OnBaristaStateChange;
    m_controller.makeTask.OnStateChange += OnBaristaStateChange;

    m_controller.OnCoffeeMakeComplete -= OnBaristaMakeComplete;
    m_controller.OnCoffeeMakeComplete += OnBaristaMakeComplete;

    m_controller.OnCustomerAdded -= AddCharacterToLine;
    m_controller.OnCustomerAdded += AddCharacterToLine;

    lineView.OnReachFrontOfLine -= OnCustomerFrontOfLine;
    lineView.OnReachFrontOfLine += OnCustomerFrontOfLine;

    m_controller.OnCustomerChargeChange -= OnCustomerChargeChange;
    m_controller.OnCustomerChargeChange += OnCustomerChargeChange;

    UpdateView();
    if (!m_controller.data.isAutomated)
      managerOutlineRoot.SetActive(true);

    // Employees are spawned one frame later. Until then the character fields are null, and the
    // null checks in the state handlers cover that gap.
    CoroutineUtil.SimpleWaitFrame(() =>
    {
      m_cashierCharacter = CharacterManager.GetEmployee();
      m_cashierCharacter.AttachToTransform(cashierCharacterRoot);
      m_cashierCharacter.SpineHelperInstance.FaceDirection(false);

      m_baristaCharacter = CharacterManager.GetEmployee();
      m_baristaCharacter.AttachToTransform(baristaCharacterRoot);
      m_baristaCharacter.SpineHelperInstance.FaceDirection(false);

      // The manager is spawned here only if the counter is already automated. Later automation
      // goes through AssignManager.
      if (p_model.data.isAutomated)
      {
        m_managerCharacter = CharacterManager.GetEmployee();
        m_managerCharacter.SetBaristaManagerAnimation();
        m_managerCharacter.AttachToTransform(managerCharacterRoot);
        m_managerCharacter.SpineHelperInstance.FaceDirection(false);
        managerOutlineRoot.SetActive(false);
      }

      Sprite drinkSprite = UICommonSprites.Instance.GetDrinkSprite(GetCoffeeSpriteIndex());
      for(int i = 0; i < collectableSprite.Length; i++)
      {
        collectableSprite[i].sprite = drinkSprite;
      }

      RefreshEmployeeOutfits(SaveData.CurrentShop.employeeOutfit);
    });
  }

  public void UpdateView()
  {
    if (m_controller == null || m_controller.data == null)
      return;

    // The unlocked content shows only once unlocking has finished. When it switches on,
    // ExitCoffeeCraze runs to restore characters and materials.
    bool shouldUnlockRootBeActive = m_controller.data.isUnlocked && !m_controller.data.isUnlocking;
    if (unlockedRoot.activeSelf != shouldUnlockRootBeActive)
    {
      unlockedRoot.SetActive(shouldUnlockRootBeActive);
      if (shouldUnlockRootBeActive)
      {
        ExitCoffeeCraze();
      }
    }

    bool showTopCover = m_controller.data.tier > 1;
    if (showTopCover != topConnector.activeSelf)
    {
      topConnector.SetActive(showTopCover);
    }

    // One cup stands for twice the per-sprite share of a conveyor load. Example: a
    // finishTaskAmount of 100 and 4 sprites give 50 per cup.
    double singleCupAmount = (SaveData.CurrentShop.conveyor.finishTaskAmount / collectableSprite.Length) * 2;
    double totalCustomerBills = m_controller.data.coffeeMachineData.containsAmount;
    foreach (KeyValuePair<ConveyorView, double> _keyPair in processingAmounts)
    {
      totalCustomerBills += _keyPair.Value;
    }
    // Example: a machine amount of 70 plus 50 in transit gives 120 / 50 = 2.4, so sprites 0, 1 and
    // 2 show. Sprite 0 also shows whenever the machine holds anything.
    double fillAmount = totalCustomerBills / singleCupAmount;
    for (int i = 0; i < collectableSprite.Length; i++)
    {
      collectableSprite[i].enabled = fillAmount > i || (m_controller.data.coffeeMachineData.containsAmount > 0 && i == 0); 
    }

    double finishTaskAmount = m_controller.data.coffeeMachineData.finishTaskAmount;
    if (counterOrderCostText != null)
    {
      // Strips all whitespace from the suffixed cost string.
      counterOrderCostText.text = Regex.Replace(UIUtility.Suffixify(finishTaskAmount), @"\s+", string.Empty);
    }

    cashTaskView.UpdateView();
    coffeeTaskView.UpdateView();
  }

  /// <summary>
  /// Example: tiers 1 to 4 give index 0, tiers 5 to 9 give index 1, and so on.
  /// </summary>
  public int GetCoffeeSpriteIndex()
  {
    return Mathf.FloorToInt(m_controller.data.tier / 5f);
  }

  private void Update()
  {
    UpdateView();
  }

  [Button]
  public void EnterCoffeeCraze()
  {
    // The shared material copies are created on first entry.
    if (null == s_midMatInstance)
    {
      s_midMatInstance = Instantiate(middleMaterial);
    }
    if (null == s_underMatInstance)
    {
      s_underMatInstance = Instantiate(underMaterial);
    }

    // Only tiers up to 3 hide their characters and swap child materials. Higher tiers do nothing
    // further here.
    if (m_controller.data.tier <= 3)
    {
      ToggleCharacters(false);

      UIMaterialSwitchHelper.SetLayerMaterialForChildren(this.transform, new Dictionary<UIMaterialSwitchHelper.MaterialLayer, Material>()
      {
        {UIMaterialSwitchHelper.MaterialLayer.Middle, s_midMatInstance},
        {UIMaterialSwitchHelper.MaterialLayer.Under, s_underMatInstance},
      });
    }
  }

  [Button]
  public void ExitCoffeeCraze()
  {
    // Restores the characters and materials changed by EnterCoffeeCraze for tiers up to 3. The
    // floor is then reset to the middle material and the transition is played out.
    if (m_controller.data.tier <= 3)
    {
      ToggleCharacters(true);
      UIMaterialSwitchHelper.RevertMaterialChangesForChildren(this.transform);
    }
    FloorOverInstance.ChangeMaterial(middleMaterial);
    crazeHelper.SetToEnd();
    // Removing the listener before adding it keeps one registration per call. When the transition
    // ends, OnTransitionComplete puts the under-material copy on the floor.
    crazeHelper.OnTransitionOutFinish.RemoveListener(OnTransitionComplete);
    crazeHelper.OnTransitionOutFinish.AddListener(OnTransitionComplete);
    crazeHelper.TransitionOut();

    // The rise sound plays only when the counter is on screen.
    if (IsViewInScreenBounds())
      AudioController.Play("counter_rise");

    RefreshEmployeeOutfits(SaveData.CurrentShop.employeeOutfit);
  }

  private void OnTransitionComplete()
  {
    if (null == s_underMatInstance)
      s_underMatInstance = Instantiate(underMaterial);
    FloorOverInstance.ChangeMaterial(s_underMatInstance);
  }

  public void UpgradeCashier()
  {
    // Upgrades are ignored while the counter is in a coffee craze.
    if (!m_controller.isCoffeeCraze)
    {
      UpgradePopup popup = UIScreenManager.Instance.Show<UpgradePopup>();
      popup.SetBaseModel(m_controller.data.cashierData);
    }
  }

  public void UpgradeMachine()
  {
    if (!m_controller.isCoffeeCraze)
    {
      UpgradePopup popup = UIScreenManager.Instance.Show<UpgradePopup>();
      popup.SetBaseModel(m_controller.data.coffeeMachineData);
    }
  }

  public void UnlockManagerClicked()
  {
    // A counter that is not yet automated opens the unlock popup. Its callback deducts the unlock
    // cost and assigns the manager only if the currency covers it, and otherwise does nothing. An
    // automated counter goes straight to AssignManager with no details.
    if (!m_controller.data.isAutomated)
    {
      UnlockManagerPopup.CreateUnlockPopup(UnlockManagerPopup.ManagerSlot.Barista, (CharacterDetails cDetails) =>
      {
        if (SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
        {
          SaveData.Instance.currShopCurrency -= GameBalance.Instance.manager_unlock_cost;
          AssignManager(cDetails);
          AudioController.Play("fte_unlock_barista");
        }
      });
    }
    else
    {
      AssignManager();
    }
  }

  
  /// <summary>
  /// Starts an order by hand only when all of these hold: the counter is not automated, neither
  /// task is in progress, at least one customer is in line, and the current customer has not been
  /// served.
  /// </summary>
  public void OnStationTapFTE()
  {
    if (m_controller.data.isAutomated)
      return;
    if (m_controller.orderTask.taskState == TaskState.InProgress || m_controller.makeTask.taskState == TaskState.InProgress)
      return;
    if (lineView.NumLineCharacters < 1 || m_controller.data.customerServed)
      return;
    m_controller.orderTask.StartTask();
    m_cashierCharacter.TakeOrder();
    AudioController.Play("fte_barista");
  }

  private void AssignManager(CharacterDetails cDetails = null)
  {
    // A manager character is spawned only when the controller accepts the assignment. Given
    // details are passed to the outfit setup, and otherwise null is passed.
    if (m_controller.AssignManager())
    {
      m_managerCharacter = CharacterManager.GetEmployee();
      m_managerCharacter.SetBaristaManagerAnimation();
      m_managerCharacter.AttachToTransform(managerCharacterRoot);
      m_managerCharacter.SpineHelperInstance.FaceDirection(false);
      if (cDetails != null)
      {
        m_managerCharacter.SetupOutfitWithCache(SaveData.CurrentShop.employeeOutfit, cDetails, false, false, true);
      }
      else
      {
        m_managerCharacter.SetupOutfitWithCache(SaveData.CurrentShop.employeeOutfit, null, false, false, true);
      }
      managerOutlineRoot.SetActive(false);
    }
  }

  private void AddCharacterToLine()
  {
    // The new customer joins the line after a 0.25 s delay, and the line then moves with a bounce.
    CoroutineUtil.SimpleTimer(0.25f, ()=>
    {
      lineView.AddCharacterToLine();
      lineView.MoveLineCharacters(bounceMovement: true);
    });
  }

  private void OnOrderComplete(CounterController cc)
  {
    // The front customer leaves only if the controller marks it as served.
    if (m_controller.data.customerServed)
    {
      CharacterView removedChar = lineView.GetFirstCharacterInLine();
      lineView.RemoveFirstCharacterInLine();
      lineView.ExitLineCharacter(removedChar, false, false);
    }
  }

  /// <summary>
  /// Converts the charge change into bill-bar fractions clamped to 0 to 1. More than 4 customers in
  /// line forces the target to full. A drop snaps at once, and a rise tweens over 0.5 s. Example:
  /// finishTaskAmount 200, from 50 to 150, tweens from 0.25 to 0.75.
  /// </summary>
  private void OnCustomerChargeChange(double prevValue, double currValue)
  {
    float barFromValue = (float)(prevValue / m_controller.data.coffeeMachineData.finishTaskAmount);
    float barToValue = (float)(currValue / m_controller.data.coffeeMachineData.finishTaskAmount);
    barFromValue = Mathf.Clamp01(barFromValue);
    barToValue = Mathf.Clamp01(barToValue);
    if(lineView.NumLineCharacters > 4)
    {
      barToValue = 1f;
    }
    if(barFromValue != barToValue)
    {
      // Stops any running fill tween so a new change does not fight an older one.
      customerHealthRemaining.DOKill(false);
      if (barToValue < barFromValue)
      {
        customerHealthRemaining.fillAmount = barToValue;
      }
      else
      {
        customerHealthRemaining.fillAmount = barFromValue;
        customerHealthRemaining.DOFillAmount(barToValue, 0.5f).SetEase(Ease.OutQuad);
      }
    }
  }

  private void OnCashierStateChange(TaskState p_state)
  {
    switch (p_state)
    {
      case TaskState.Idle:
        if (null != m_cashierCharacter && m_cashierCharacter.gameObject.activeInHierarchy)
          m_cashierCharacter.DoIdle();
        break;
      case TaskState.Complete:
        // The cash particle from customer to cashier spawns only when the counter is on screen.
        if (IsViewInScreenBounds())
          FlowParticleManager.SpawnFlowParticleSequence(customerFlowRoot, cashierFlowRoot, UICommonSprites.Instance.cashSprite);
        if (null != m_cashierCharacter && m_cashierCharacter.gameObject.activeInHierarchy)
        {
          m_cashierCharacter.DoIdle();
          // Counters that are not automated also run the cashier first-time check on the game
          // screen.
          if(!m_controller.data.isAutomated)
            GameScreen.Instance.CashierFTECheckHand();
        }
        break;
      case TaskState.InProgress:
        if (null != m_cashierCharacter && m_cashierCharacter.gameObject.activeInHierarchy)
          m_cashierCharacter.TakeOrder();
        break;
    }
  }

  private void OnBaristaStateChange(TaskState p_state)
  {
    switch (p_state)
    {
      case TaskState.Idle:
        if (null != m_baristaCharacter)
        {
          m_baristaCharacter.DoIdle();
        }
        // The steam particles follow the barista task: they stop when idle and play while in
        // progress.
        coffeeCloudSystem.Stop();
        break;
      case TaskState.InProgress:
        if (null != m_baristaCharacter)
          m_baristaCharacter.MakeCoffee();
        coffeeCloudSystem.Play();
        break;
    }
  }

  private void OnBaristaMakeComplete(bool madeCoffee)
  {
    // Cash and drink particles spawn only when the counter is visible and a coffee was actually
    // made.
    if (IsViewInScreenBounds() && madeCoffee)
    {
      FlowParticleManager.SpawnFlowParticleSequence(cashierFlowRoot, pickupFlowRoot, UICommonSprites.Instance.cashSprite);
      FlowParticleManager.SpawnFlowParticle(coffeeFlowRoot, coffeePickupFlowRoot, UICommonSprites.Instance.GetDrinkSprite(GetCoffeeSpriteIndex()));
    }
  }

  private void OnCustomerFrontOfLine(CharacterView characterView)
  {
    // Each new front customer starts with nothing ordered. An automated counter also starts the
    // order task and plays the customer's order animation.
    m_controller.data.amountOrderedThisCustomer = 0f;
    if (m_controller.data.isAutomated)
    {
      m_controller.orderTask.StartTask();
      characterView.DoOrderCoffee(()=>
      {
        characterView.DoIdle();
      });
    }
  }

  /// <summary>
  /// Reapplies the outfit to each spawned employee while keeping that character's existing details.
  /// </summary>
  public void RefreshEmployeeOutfits(PlayerOutfitData outfit)
  {
    if(m_cashierCharacter != null)
    {
      CharacterDetails details = m_cashierCharacter.SpineHelperInstance.GetCharacterDetails();
      m_cashierCharacter.SetupOutfitWithCache(outfit, details, false, false, false);
    }
    if(m_baristaCharacter != null)
    {
      CharacterDetails details = m_baristaCharacter.SpineHelperInstance.GetCharacterDetails();
      m_baristaCharacter.SetupOutfitWithCache(outfit, details, false, false, false);
    }
    if(m_managerCharacter != null)
    {
      CharacterDetails details = m_managerCharacter.SpineHelperInstance.GetCharacterDetails();
      m_managerCharacter.SetupOutfitWithCache(outfit, details, false, false, false);
    }
  }

  public List<CharacterView> GetEmployeeCharacters()
  {
    // Entries can be null, for example the manager before one is assigned.
    return new List<CharacterView>() { m_cashierCharacter, m_baristaCharacter, m_managerCharacter };
  }
  private void ToggleCharacters(bool p_active)
  {
    if(null != m_baristaCharacter)
    {
      m_baristaCharacter.gameObject.SetActive(p_active);
    }
    if(null != m_cashierCharacter)
    {
      m_cashierCharacter.gameObject.SetActive(p_active);
    }
    if(null != m_managerCharacter)
    {
      m_managerCharacter.gameObject.SetActive(p_active);
      // Hiding the manager also hides its animation-events object.
      m_managerCharacter.BaristaManagerAnimationEvents.SetActive(p_active);
    }
  }

  /// <summary>
  /// Checks only the vertical position: a corner below -1 or above the camera's pixel height counts
  /// as off screen. Horizontal position is not tested.
  /// </summary>
  private bool IsViewInScreenBounds()
  {
    (transform as RectTransform).GetWorldCorners(m_corners);
    for (int i = 0; i < m_corners.Length; i++)
    {
      var _mainCam = CameraController.GetCameraOfType(CameraController.CameraType.Main);
      var _screenPoint = _mainCam.WorldToScreenPoint(m_corners[i]);
      if (_screenPoint.y < -1f || _screenPoint.y > _mainCam.pixelHeight)
        return false;
    }
    return true;
  }
}
