/*
 * Starts the crane craze by spending one moon token and shows the player's token counts. Show
 * opens the popup either as the first prompt or as the try-again prompt after the last turn. That
 * mode decides whether CheckIfEndingCraze ends the running craze. The token display refreshes on
 * each Show and whenever the popup returns to the front, since counts may change while it is
 * covered.
 */
using Fentetix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CraneGamePopup : UIScreenManager.UIScreen
{
    public TransitionHelper transHelper;
    public UnityEngine.Events.UnityEvent OnTryAgainShow;
    public UnityEngine.Events.UnityEvent OnShow;
    public TextMeshProUGUI SilverTokenQuantity;
    public TextMeshProUGUI GoldentokenQuantity;
    
    
    public TextMeshProUGUI TokenCostButtonText;
    public Image CoinImage;
    public RectTransform StartButtonRect;
    public CranePopupTutorial tutorial;

    /// <summary>
    /// Set by Show; only a try-again popup ends the craze in CheckIfEndingCraze.
    /// </summary>
    private bool isTryAgainPopup;
    


    
    
    public void SpendToken()
    {
       
        // Silver is spent first and gold only when silver cannot be; if neither can be spent, the
        // game does not start.
        if (CurrencyManager.Spend(ResourceType.silvermoontoken, 1, "silvermoontoken", false))
        {
            startCraneGame();
        }
        else if (CurrencyManager.Spend(ResourceType.goldenmoontoken, 1, "goldenmoontoken", false))
        {
            startCraneGame();
        }
        else
        {

        }

    }
    
    public override void OnLoseFrontScreen()
    {
        this.gameObject.SetActive(false);
    }

    public override void OnRegainFrontScreen()
    {
        this.gameObject.SetActive(true);
        UpdateTokenDisplay();
    }

    void startCraneGame()
    {
        SingletonBehaviour<CrazeManager>.Instance.StartCoffeeCraze();
        UIScreenManager.Instance.GetScreenComponent<RootScreen>().SetOverride(MainGUIConfig.Header);
        // The popup removes itself only after the craze has started and the header override is
        // set.
        RemoveSelf();
    }
    public void CheckIfEndingCraze()
    {
        if(isTryAgainPopup)
        {
            SingletonBehaviour<CrazeManager>.Instance.EndCoffeeCraze();
        }
    }
    public void Show(bool isTryAgain)
    {
        base.Show();
        transHelper.SetToStart();
        UpdateTokenDisplay();
        
        
        isTryAgainPopup = isTryAgain;
        if(isTryAgain)
        {
            OnTryAgainShow.Invoke();
        }
        else
        {
            OnShow.Invoke();
        }
        tutorial.StartTutorial();
    }

    void UpdateTokenDisplay()
    {
        int silverCount = (int)SaveData.Instance[ResourceType.silvermoontoken];
        int maxSilverTokens = GameBalance.Instance.max_silver_tokens;
        int goldenCount = (int)SaveData.Instance[ResourceType.goldenmoontoken];

        // Silver shows against its cap, e.g. "3/5"; gold shows only the count.
        SilverTokenQuantity.text = silverCount + "/" + maxSilverTokens;

        GoldentokenQuantity.text = goldenCount.ToString() ;

        // The icon follows the spend order in SpendToken: silver when any silver is held, gold
        // when only gold is left, and silver with red text when both are zero. Example: 0 silver
        // and 2 gold shows the gold icon with white text.
        if (silverCount <= 0 && goldenCount <= 0)
        {
            TokenCostButtonText.color = Color.red;
            CoinImage.sprite = ScriptableSingleton<UICommonSprites>.Instance[ResourceType.silvermoontoken];
        }
        else if (silverCount <= 0 && goldenCount >= 1)
        {
            TokenCostButtonText.color = Color.white;
            CoinImage.sprite = ScriptableSingleton<UICommonSprites>.Instance[ResourceType.goldenmoontoken];
        }
        else
        {
            CoinImage.sprite = ScriptableSingleton<UICommonSprites>.Instance[ResourceType.silvermoontoken];
            TokenCostButtonText.color = Color.white;
        }
    }

}
