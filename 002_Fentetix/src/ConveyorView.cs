/*
 * Shows one conveyor that carries coffee between counter levels and turns its deliveries into shop
 * currency, based on the ConveyorController state it is given. AssignData binds the controller and
 * subscribes to its state-change and unload events. Update then calls UpdateView every frame to
 * position the conveyor, show the progress bar and fill the cup pips. On each state change, at
 * most one looping flow-particle coroutine runs, and any earlier one is stopped first.
 * UpdateCoffeeCups also writes this conveyor's in-transit amount into the matching
 * CounterView.processingAmounts, so the counter's own cup display includes coffee that is still
 * being carried.
 */
using DG.Tweening;
using Fentetix;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConveyorView : MonoBehaviour
{
  /// <summary>
  /// Set by AssignData. Methods that check for null return early while it is unset.
  /// </summary>
  private ConveyorController m_data = null;
  private GameScreen m_parent = null;

  public RectTransform selfRectTransform;
  public float startOffset;
  public float stationOffset;
  /// <summary>
  /// Vertical distance between adjacent stations. UpdateView multiplies it by the level index to
  /// get a y offset.
  /// </summary>
  public float stationDistance = 165f;
  

  public CanvasGroup rootCG;

  public Image[] coffeeImages;
  public TMPro.TextMeshProUGUI amountStoredText;

  public GameObject progressBarRoot;
  public Image progressBarFill;
  public UIEffectFillHelper[] ShinyClickables;

  public RectTransform coffeeFlowRoot;
  public RectTransform moneyFlowRoot;

  public UISimpleAnimationHelper pickUpCoffeeHelper;
  /// <summary>
  /// Drink sprite applied to cup pips as they switch on. It is chosen when loading starts, from the
  /// counter at the current level.
  /// </summary>
  private Sprite m_currCoffeeSprite;

  /// <summary>
  /// The flow-particle coroutine that is running now, if any. OnConveyorStateChange stops it before
  /// starting another, so at most one runs at a time.
  /// </summary>
  private Coroutine m_particleRoutine = null;

  /// <summary>
  /// Reused four-element buffer filled by GetWorldCorners in IsViewInScreenBounds.
  /// </summary>
  private Vector3[] m_corners = new Vector3[4];

  public void AssignData(ConveyorController p_data, GameScreen p_parent)
  {
    m_data = p_data;
    m_parent = p_parent;

    UpdateView();

    // Unsubscribing before subscribing keeps the handlers registered once when AssignData is
    // called again.
    m_data.OnStateChange -= OnConveyorStateChange;
    m_data.OnStateChange += OnConveyorStateChange;

    m_data.OnUnloadFinishWithCurrency -= OnUnloadFinish;
    m_data.OnUnloadFinishWithCurrency += OnUnloadFinish;

    OnConveyorStateChange();
    UpdateCoffeeCups();
  }

  public void OnUpgradeButton()
  {
    UpgradePopup popup = UIScreenManager.Instance.Show<UpgradePopup>();
    if (null != popup)
      popup.SetBaseModel(m_data.data);
  }



  public void UpdateView()
  {
    if (m_data == null || m_data.data == null)
      return;

    amountStoredText.text = UIUtility.Suffixify(m_data.amountMoneyStored);

    switch (m_data.currState)
    {
      case ConveyorState.Idle:
        if (progressBarRoot.activeSelf)
          progressBarRoot.SetActive(false);
        break;
      case ConveyorState.Moving:
      case ConveyorState.Returning:
        // Levels are offset by one, so a level of -1 maps to index 0, which gets no stationOffset.
        int startIndex = m_data.currLevel + 1;
        int endIndex = m_data.targetLevel + 1;

        // Example: stationDistance 165 and stationOffset 20. Level 0 gives index 1 and a position
        // of 185. Target level 2 gives index 3 and a position of 515. At progress 0.5 the lerp
        // gives 350, and startOffset is added to that.
        float startPos = startIndex * stationDistance + (startIndex >= 1 ? stationOffset : 0);
        float endPos = endIndex * stationDistance + (endIndex >= 1 ? stationOffset : 0);

        float currOffset = Mathf.Lerp(startPos, endPos, m_data.currentTask.progressPercent);

        Vector3 currPos = selfRectTransform.anchoredPosition3D;
        currPos.y = currOffset + startOffset;
        selfRectTransform.anchoredPosition3D = currPos;

        if (progressBarRoot.activeSelf)
          progressBarRoot.SetActive(false);

        pickUpCoffeeHelper.EndAnim();

        break;
      case ConveyorState.Loading:
        pickUpCoffeeHelper.BeginAnim();
        UpdateProgressBar();
        break;
      case ConveyorState.Unloading:
        UpdateProgressBar();
        break;
    }
  }

  /// <summary>
  /// Reacts to a state change: it stops any running particle loop, then starts the effects for the
  /// new state.
  /// </summary>
  private void OnConveyorStateChange()
  {
    if (null != m_particleRoutine)
    {
      StopCoroutine(m_particleRoutine);
      m_particleRoutine = null;
    }

    // Looked up once here. The Loading branch uses it to pick the drink sprite for the cup pips.
    CounterView counterView = m_parent.GetCounterViewForIndex(m_data.currLevel);

    switch (m_data.currState)
    {
      case ConveyorState.Idle:
        // Automated conveyors never get the click-prompt shine when idle.
        if (!m_data.data.isAutomated)
          ToggleShiny(true);
        break;
      case ConveyorState.Moving:
        ToggleShiny(false);
        UpdateCoffeeCups();
        break;
      case ConveyorState.Loading:
        m_particleRoutine = StartCoroutine(LoadingFlowParticles());
        m_currCoffeeSprite = UICommonSprites.Instance.GetDrinkSprite(counterView.GetCoffeeSpriteIndex());
        UpdateCoffeeCups();
        break;
      case ConveyorState.Unloading:
        // The unloading particle loop starts only if the conveyor is carrying money.
        if (m_data.amountMoneyStored > 0)
          m_particleRoutine = StartCoroutine(UnloadingFlowParticles());
        UpdateCoffeeCups();
        break;
      default:
        break;
    }
  }

  private void Update()
  {
    UpdateView();
  }

  public void OnConveyorClick()
  {
    if (m_data.data.isAutomated)
      return;

    if (m_data != null)
    {
      m_data.StartConveyor();
      AudioController.Play("fte_crane");
    }
  }

  private void UpdateProgressBar()
  {
    if (!progressBarRoot.activeSelf)
      progressBarRoot.SetActive(true);

    progressBarFill.fillAmount = m_data.currentTask.progressPercent;
    UpdateCoffeeCups();
  }

  private void UpdateCoffeeCups()
  {
    // Counts stored money plus the processed share of the amount in flight. The first pip is
    // forced on whenever this exceeds 1.
    float currStorage = (float)m_data.amountMoneyStored + (float)m_data.processingAmount * m_data.currentTask.progressPercent;
    // Fraction of a full load. Example: stored 40, processing 20 at progress 0.5, and
    // finishTaskAmount 100 give 0.5.
    float fillAmount = ((float)m_data.amountMoneyStored + (float)m_data.processingAmount * m_data.currentTask.progressPercent) / (float)m_data.data.finishTaskAmount;
    CounterView counterView = m_parent.GetCounterViewForIndex(m_data.currLevel);
    if (null != counterView)
      counterView.processingAmounts[this] = m_data.processingAmount * (1f - m_data.currentTask.progressPercent);

    float numUnits = 1f / (coffeeImages.Length * 1f);
    for (int i = 0; i < coffeeImages.Length; i++)
    {
      // With 4 images the thresholds are 0.22, 0.47, 0.72 and 0.97. The 0.03 margin switches a pip
      // on slightly before its exact share is reached.
      float threshold = (i + 1) * numUnits - 0.03f;
      bool shouldEnable = fillAmount >= threshold;
      bool shouldForceon = (currStorage > 1f && i == 0);
      bool shouldEnablePip = (shouldEnable || shouldForceon);
      // Only pips whose enabled state changes are touched. The sprite is replaced only when a pip
      // turns on.
      if (shouldEnablePip == coffeeImages[i].enabled)
        continue;

      if (shouldEnablePip && null != m_currCoffeeSprite)
        coffeeImages[i].sprite = m_currCoffeeSprite;
      coffeeImages[i].enabled = shouldEnablePip;
    }
  }

  /// <summary>
  /// Once per second, sends cash and a drink from the counter at the current level to this
  /// conveyor. It runs until OnConveyorStateChange stops it.
  /// </summary>
  private IEnumerator LoadingFlowParticles()
  {
    CounterView counterView = m_parent.GetCounterViewForIndex(m_data.currLevel);
    while (true)
    {
      FlowParticleManager.SpawnFlowParticleSequence(counterView.pickupFlowRoot, moneyFlowRoot, UICommonSprites.Instance.cashSprite);
      FlowParticleManager.SpawnFlowParticle(counterView.coffeePickupFlowRoot, coffeeFlowRoot, UICommonSprites.Instance.GetDrinkSprite(counterView.GetCoffeeSpriteIndex()), new FlowParticleOptions() { size = 40f });
      yield return new WaitForSeconds(1f);
    }
  }

  private IEnumerator UnloadingFlowParticles()
  {
    // Particles play only while the "Root" screen is active. Otherwise the routine ends at once.
    if (UIScreenManager.Instance.GetActiveScreenName() != "Root")
      yield break;
    List<Sprite> sprites = new List<Sprite>();
    // Takes a snapshot of the sprites of the enabled pips, last to first. The loop then cycles
    // through them with a wrapping index.
    for(int i = coffeeImages.Length-1; i >=0; i--)
    {
      if(coffeeImages[i].enabled)
      {
        sprites.Add(coffeeImages[i].sprite);
      }
    }
    if(sprites.Count <= 0)
      yield break;
    int particleIndex = 0;
    while (true)
    {
      if (IsViewInScreenBounds())
      {
        FlowParticleManager.SpawnFlowParticleSequence(coffeeFlowRoot, m_parent.lobby.captainFlowRoot, sprites[particleIndex], new FlowParticleOptions(){size = 40f});
        particleIndex = (particleIndex + 1) % sprites.Count;
        float chance = StatController.GetStat(CoffeeStat.captain_charm_tip_percent);
        // A charm stat above 1 adds a cash particle and, 0.05 s later, a heart particle, both
        // flying from the captain to the money display.
        if(chance > 1f)
        {
          CharacterView captain = CharacterManager.GetCaptainInstance();
          RectTransform captainRT = captain.transform as RectTransform;
          FlowParticleManager.SpawnFlowParticleSequence(captainRT, MainGUI.instance.moneyFlowTransform, UICommonSprites.Instance.cashSprite, new FlowParticleOptions(){ size = 1.5f });
          CoroutineUtil.SimpleTimer(0.05f, ()=>
          {
            FlowParticleManager.SpawnFlowParticleSequence(captainRT, MainGUI.instance.moneyFlowTransform, UICommonSprites.Instance.heartSprite, new FlowParticleOptions() { size = 1.5f });
          });
        }
      }
      yield return new WaitForSeconds(1f);
    }
  }

  /// <summary>
  /// Credits an unload to the shop. Example: amt 100, prestige rate 2 and charm 1.5 give 300. A
  /// charm of 0.5 is raised to 1 and gives 200.
  /// </summary>
  private void OnUnloadFinish(double amt)
  {
    amt *= ShopConfigManager.GetPrestigeMultiplierRate();
    if (amt > 0)
    {
      bool inScreenBounds = IsViewInScreenBounds();
      // When the conveyor is off screen, the particle starts at the money display itself instead
      // of at the conveyor.
      RectTransform _root = inScreenBounds ? moneyFlowRoot : MainGUI.instance.moneyFlowTransform;
      FlowParticleManager.SpawnFlowParticleSequence(_root, MainGUI.instance.moneyFlowTransform, UICommonSprites.Instance.cashSprite, new FlowParticleOptions() { overrideSortOrder = false });
      if (inScreenBounds)
      {
        // When the conveyor is on screen, the currency is added 0.6 s after the cash particle
        // spawns. Off screen it is added at once.
        CoroutineUtil.SimpleTimer(0.6f, ()=>
        {
          float charmChance = StatController.GetStat(CoffeeStat.captain_charm_tip_percent);
          SaveData.Instance.currShopCurrency += amt * Mathf.Max(charmChance, 1f);
        });
      }
      else
      {
        float charmChance = StatController.GetStat(CoffeeStat.captain_charm_tip_percent);
        SaveData.Instance.currShopCurrency += amt * Mathf.Max(charmChance, 1f);
      }
    }
  }

  /// <summary>
  /// Returns true only if all four world corners project inside the main camera's pixel rectangle.
  /// The first corner outside ends the check.
  /// </summary>
  private bool IsViewInScreenBounds()
  {
    selfRectTransform.GetWorldCorners(m_corners);
    Camera _mainCam = CameraController.GetCameraOfType(CameraController.CameraType.Main);
    for (int i = 0; i < m_corners.Length; i++)
    {
      Vector3 _screenPoint = _mainCam.WorldToScreenPoint(m_corners[i]);
      if (_screenPoint.x > _mainCam.pixelWidth || _screenPoint.x < 0 || _screenPoint.y < 0 || _screenPoint.y > _mainCam.pixelHeight)
        return false;
    }
    return true;
  }

  /// <summary>
  /// Turns the fill tween on or off for every clickable shine helper.
  /// </summary>
  private void ToggleShiny(bool enabled)
  {
    for(int i = 0; i < ShinyClickables.Length; i++)
    {
      if (enabled)
        ShinyClickables[i].EnableFillTween();
      else
        ShinyClickables[i].DisableFillTween();
    }
  }
}
