/*
 * Upgrade popup for one station model. It shows stat lines, level, progress toward the next
 * multiplier boost, and the cost of the chosen purchase amount, and it runs upgrades. Show
 * subscribes UpdateView to money changes and raises the cash area's sorting. SetBaseModel supplies
 * the model, and until then UpdateView and UpdateUpgradeCostText do nothing. OnDestroy undoes the
 * subscription and the sorting flag. The purchase amount is a static MultiplierSetting that the
 * four buttons change, so the choice carries over to later popups. Closing runs the transition out
 * and destroys the object one second later.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class UpgradePopup : UIScreenManager.UIScreen
{

    public Image icon;

    public Slider fillBar;
    public Slider nextFillbar;
    public RectTransform multiplierSlideTransform;
    public RectTransform x1Rect;
    public RectTransform x10Rect;
    public RectTransform x50Rect;
    public RectTransform maxRect;

    public Localize titleText;
    public LocalizationParamsManager titleTextParams;

    public TextMeshProUGUI productionBoostText;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI upgradeCostText;
    public TextMeshProUGUI currentMultiplierText;
    public TextMeshProUGUI nextBoostReward;
    public RectTransform bitIconLocation;

    public UpgradeInfoLine[] infoLines;

    public GameObject tutorialFinger;
    public CanvasGroup tutorialFingerCG;

    public TransitionHelper transitionHelper;

    private BaseModel m_model;

    /// <summary>
    /// Static and shared by every instance; Show sets it to x1 only while it is still null.
    /// </summary>
    public static MultiplierSetting multiSetting { get; private set; }
    private bool m_doTweenBar;
    /// <summary>
    /// False during the first fill in SetBaseModel so the bars jump to their values; later
    /// refreshes animate them.
    /// </summary>
    private int m_prevLevel;
    /// <summary>
    /// Counts failed upgrade clicks. Successes leave it unchanged; it is reset by the multiplier
    /// buttons and when the no-cash popup appears.
    /// </summary>
    private int m_failClicks;

    public override void Show()
    {
        base.Show();
        if (multiSetting == null)
        {
            multiSetting = MultiplierSetting.x1;
        }
        CurrencyManager.OnMoneyChange += UpdateView;
        MainGUI.instance.cashAreaCanvas.overrideSorting = true;

        transitionHelper.SetToStart();

        // The multiplier highlight is hidden, then after 0.15 s it is shown at the button that
        // matches the current setting.
        multiplierSlideTransform.gameObject.SetActive(false);
        CoroutineUtil.SimpleTimer(.15f, () =>
        {
            multiplierSlideTransform.gameObject.SetActive(true);
            multiplierSlideTransform.position = GetRectTransformForMultSetting().position;
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MainGUI.instance.cashAreaCanvas.overrideSorting = false;
        CurrencyManager.OnMoneyChange -= UpdateView;
    }

    public void SetBaseModel(BaseModel p_model)
    {
        m_model = p_model;
        m_prevLevel = m_model.level;
        // UpdateView reads this flag, so the order set false, update, set true makes only this
        // first view skip the tweens.
        m_doTweenBar = false;
        UpdateView();
        m_doTweenBar = true;

        CheckToEnableFTEFinger();
    }

    private void CheckToEnableFTEFinger()
    {
        // Check to see if we even need the FTE screen
        switch (m_model.stationType)
        {
            case StationType.Coffee:
                // Coffee shows the finger while the first station's coffee machine is below level
                // 10 and currency covers its upgrade cost. Cashier checks the same coffee machine
                // for level below 2 and compares currency to the ValueConstants cost for the
                // current cashier level. Collector needs conveyor level below 2 and an affordable
                // upgrade.
                if (SaveData.CurrentShop.stations[0].coffeeMachineData.level < 10 &&
                    SaveData.Instance.currShopCurrency >= SaveData.CurrentShop.stations[0].coffeeMachineData.upgradeCost)
                {
                    tutorialFinger.SetActive(true);
                }
                break;
            case StationType.Cashier:
                if (SaveData.CurrentShop.stations[0].coffeeMachineData.level < 2)
                {
                    var cost = ValueConstants.GetValue(1, SaveData.CurrentShop.cashierLevel, StationType.Cashier, StatType.Upgrade);
                    if (SaveData.Instance.currShopCurrency >= cost)
                    {
                        tutorialFinger.SetActive(true);
                    }
                }
                break;
            case StationType.Collector:
                if (SaveData.CurrentShop.conveyor.level < 2 && SaveData.Instance.currShopCurrency >= SaveData.CurrentShop.conveyor.upgradeCost)
                {
                    tutorialFinger.SetActive(true);
                }
                break;
        }

    }

    public void UpdateView()
    {
        if (m_model == null)
        {
            return;
        }

        int statBackgroundsUsed = 0;
        // Each info line's index is cast to StatType, so the array order must follow the StatType
        // order. Only lines with an active parent count toward the stripes: visible rows get alpha
        // 0.2, 0, 0.2, and so on, whatever hidden rows sit between them.
        for (int i = 0; i < infoLines.Length; i++)
        {
            UpgradeInfoLine infoLine = infoLines[i];
            infoLine.DisplayData(m_model, (StatType)i);
            var parentObject = infoLine.transform.parent.gameObject;

            if (parentObject.activeSelf)
            {
                Color bgColor = infoLine.background.color;
                bgColor.a = statBackgroundsUsed % 2 == 0 ? .2f : 0;
                infoLine.background.color = bgColor;

                statBackgroundsUsed++;
            }
        }


        switch (m_model.stationType)
        {
            case StationType.Cashier:
                titleText.SetTerm("STATS/CASHIER_POPUP_TITLE");
                break;
            case StationType.Coffee:
                titleText.SetTerm("STATS/COFFEE_POPUP_TITLE");
                // Only the coffee title gets the tier number parameter.
                titleTextParams.SetParameterValue(Localizer.NUM_KEY, m_model.tier.ToString(), true);
                break;
            case StationType.Collector:
                titleText.SetTerm("STATS/COLLECTOR_POPUP_TITLE");
                break;
        }

        levelText.text = $"Level: {m_model.level}";
        currentMultiplierText.text = $"{GetNumBuyable()}x";
        // Clamped to at least 2 before being used for the next-reward lookup below.
        int useableLevel = Mathf.Max(2, m_model.level);

        int nextIncLevel = ValueConstants.GetNextMultiplierIncreaseLevel(m_model.level, m_model.stationType);
        // A next-increase level below the current level is read as no further boost.
        if (nextIncLevel < m_model.level)
            productionBoostText.text = "Boost maxed!";
        else
            productionBoostText.text = $"Next boost in {nextIncLevel - m_model.level} levels";

        int lastIncLevel = ValueConstants.GetLastMultiplierIncreaseLevel(m_model.level, m_model.stationType);
        // Progress between the last and next boost levels. Example: last 25, next 50, level 30
        // gives 5/25 = 0.2, and buying 10 more gives a preview of 15/25 = 0.6.
        var percent = (m_model.level - lastIncLevel) * 1f / ((nextIncLevel - lastIncLevel) * 1f);
        var nextPercent = ((m_model.level + GetNumBuyable()) - lastIncLevel) * 1f / ((nextIncLevel - lastIncLevel) * 1f);
        if (!m_doTweenBar)
        {
            fillBar.value = percent;
            nextFillbar.value = nextPercent;
        }
        else
        {
            var tweenId = "UpgradeBarTween";
            // Stops any running bar tweens with this id so quick clicks don't leave tweens
            // fighting over the bars.
            DOTween.Kill(tweenId);
            // A smaller percent means a boost threshold was crossed, so the bar fills to 1, resets
            // to 0 and then fills to the new value. Example: from 0.8 to 0.1 it takes 0.2 s to
            // fill, then 0.2 s to reach 0.1.
            if (percent < fillBar.value)
            {
                var fillTime = 1 - fillBar.value;
                fillBar.DOValue(1, fillTime)
                        .SetEase(Ease.OutQuad)
                        .SetId(tweenId)
                        .OnComplete(() =>
                        {
                            fillBar.value = 0;
                            var nextFillTime = percent * 2;
                            fillBar.DOValue(percent, nextFillTime)
                                .SetEase(Ease.OutQuad)
                                .SetId(tweenId);
                        });

            }
            else
            {
                // Takes 2 s per full bar, so 0.2 to 0.6 takes 0.8 s.
                var fillDistance = Mathf.Abs(percent - fillBar.value);
                var fillTime = fillDistance * 2;
                fillBar.DOValue(percent, fillTime)
                    .SetEase(Ease.OutQuad)
                    .SetId(tweenId);
            }

            // The preview bar moves at 0.5 s per full bar and shares the id, so the Kill above
            // stops it too.
            nextFillbar.DOValue(nextPercent, Mathf.Abs(nextPercent - nextFillbar.value) * .5f)
                .SetEase(Ease.OutQuad)
                .SetId("UpgradeBarTween");
        }

        // The shown reward is for the next multiplier level after the clamped level, at the
        // model's tier.
        int nextLevel = ValueConstants.GetNextMultiplierLevel(useableLevel, m_model.stationType);
        nextBoostReward.text = BitBoostController.NextBitBoostReward(nextLevel, m_model.tier).ToString();

        UpdateUpgradeCostText();
    }

    public void UpdateUpgradeCostText()
    {
        if (m_model == null)
        {
            return;
        }

        int buyable = GetNumBuyable();
        var cost = ValueConstants.GetUpgradeCost(m_model.tier, m_model.level, buyable, m_model.stationType);
        upgradeCostText.text = $"{UIUtility.Suffixify(cost)}";
        // The cost turns red when currency falls short or nothing is buyable, for example Max
        // after the boost is maxed, when the remaining upgrades are zero or fewer.
        var color = (SaveData.Instance.currShopCurrency >= cost && buyable > 0) ? Color.white : Color.red;
        upgradeCostText.color = color;
        currentMultiplierText.color = upgradeCostText.color;

        for (int i = 0; i < infoLines.Length; i++)
        {
            UpgradeInfoLine infoLine = infoLines[i];
            infoLine.UpdateValueText(buyable);
        }
    }


    public void OnCloseButton()
    {
        transitionHelper.TransitionOut();
        var go = gameObject;
        // go is captured and null-checked because the object may already be destroyed when the
        // one-second timer fires.
        CoroutineUtil.SimpleTimer(1, () =>
        {
            if (null != go)
            {
                Destroy(go);
            }
        });
    }

    /// <summary>
    /// Each multiplier button sets the shared setting, refreshes the view, slides the highlight and
    /// clears the failure count.
    /// </summary>
    public void On1xClick()
    {
        multiSetting = MultiplierSetting.x1;
        UpdateView();
        MoveMultSlider();
        m_failClicks = 0;
    }
    public void On10xClick()
    {
        multiSetting = MultiplierSetting.x10;
        UpdateView();
        MoveMultSlider();
        m_failClicks = 0;
    }
    public void On50xClick()
    {
        multiSetting = MultiplierSetting.x50;
        UpdateView();
        MoveMultSlider();
        m_failClicks = 0;
    }
    public void OnMaxClick()
    {
        multiSetting = MultiplierSetting.Max;
        UpdateView();
        MoveMultSlider();
        m_failClicks = 0;
    }

    public void OnUpgradeClick()
    {
        int multiplier = multiSetting.multiplier;
        // Max is stored as -1 and becomes the count from GetNumBuyable.
        if (multiplier < 0)
        {
            multiplier = GetNumBuyable();
        }

        var success = m_model.Upgrade(multiplier);

        if (success)
        {
        }
        else
        {
            // On the eighth failed click since the last reset, the no-cash popup appears and the
            // count starts over.
            AudioController.Play("error");
            m_failClicks++;
            if (m_failClicks > 7)
            {
                m_failClicks = 0;
                UISimplePopup.Spawn("POPUPS/NO_CASH_TITLE", "POPUPS/NO_CASH_DESC", null, "error");
            }
        }

        UpdateView();
        // The cashier level is copied into the shop's save data after each click.
        if (m_model.stationType == StationType.Cashier)
        {
            SaveData.CurrentShop.cashierLevel = m_model.level;
        }

        // Refreshes the main GUI, and also the game screen when one exists.
        MainGUI.instance.UpdateView();

        var gameScreen = GameScreen.Instance;
        if (null != gameScreen)
        {
            gameScreen.UpdateView();
        }

        // Do FTE, hide the upgrade FTE
        if (tutorialFinger.activeSelf && tutorialFingerCG.alpha == 1)
        {
            // The finger fades once the first coffee machine reaches level 5 or the next upgrade
            // is unaffordable. Alpha is first set to 0.99 so the check for exactly 1 fails on
            // later clicks and the fade is not restarted.
            if (SaveData.CurrentShop.stations[0].coffeeMachineData.level >= 5 ||
                SaveData.Instance.currShopCurrency < m_model.upgradeCost)
            {
                tutorialFingerCG.alpha = .99f;
                tutorialFingerCG.DOFade(0, .5f);
            }
        }

    }

    private void MoveMultSlider()
    {
        var rect = GetRectTransformForMultSetting();
        multiplierSlideTransform.DOMove(rect.position, .3f)
            .SetEase(Ease.OutExpo);
    }

    /// <summary>
    /// Maps the multiplier to its button rect; any other value returns null.
    /// </summary>
    private RectTransform GetRectTransformForMultSetting()
    {
        RectTransform rect = null;
        switch (multiSetting.multiplier)
        {
            case 1:
                rect = x1Rect;
                break;
            case 10:
                rect = x10Rect;
                break;
            case 50:
                rect = x50Rect;
                break;
            case -1:
                rect = maxRect;
                break;
        }
        return rect;
    }

    private int GetNumBuyable()
    {
        int multiplier = multiSetting.multiplier;
        // Max buys as many levels as are affordable, at least 1, capped at the levels left before
        // the next boost. Example: level 30 and next boost at 50 leave 20; affording 35 gives 20,
        // and affording 0 gives 1.
        if (multiSetting.multiplier < 0)
        {
            var nextLevel = ValueConstants.GetNextMultiplierIncreaseLevel(m_model.level, m_model.stationType);
            var upgrades = nextLevel - m_model.level;
            var maxAffordable = ValueConstants.GetMaxAffordable(SaveData.Instance.currShopCurrency, m_model.tier, m_model.level, m_model.stationType);
            multiplier = Mathf.Max(1, maxAffordable);
            multiplier = Mathf.Min(multiplier, upgrades);
        }

        return multiplier;
    }

    /// <summary>
    /// A private constructor limits this to the four static instances. Max's -1 is handled
    /// specially by GetNumBuyable, OnUpgradeClick and GetRectTransformForMultSetting.
    /// </summary>
    public class MultiplierSetting
    {
        private string _name;
        private int _value;

        private MultiplierSetting(string p_name, int p_mult)
        {
            _name = p_name;
            _value = p_mult;
        }

        public string name => _name;
        public int multiplier => _value;


        public static readonly MultiplierSetting x1 = new MultiplierSetting("1x", 1);
        public static readonly MultiplierSetting x10 = new MultiplierSetting("10x", 10);
        public static readonly MultiplierSetting x50 = new MultiplierSetting("50x", 50);
        public static readonly MultiplierSetting Max = new MultiplierSetting("Max", -1);
    }
}
