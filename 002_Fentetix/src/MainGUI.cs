/*
 * Keeps the main overlay HUD in step with the save data. A static instance set in Awake lets
 * screens call ShowMenu, which turns the header, bottom and under-header roots on or off from
 * MainGUIConfig bits and refreshes at once. UpdateView then runs every frame, writes currency and
 * material counts only into the roots that are active, and decides whether the prestige button
 * shows. The other public methods are button handlers that open or toggle screens through
 * UIScreenManager, plus a lookup for where resource fly-in effects end.
 */
using Fentetix;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class MainGUI : MonoBehaviour
{
    [Sirenix.OdinInspector.BoxGroup("Roots")]
    public GameObject TopBar;
    [Sirenix.OdinInspector.BoxGroup("Roots")]
    public GameObject HeaderMenu;
    [Sirenix.OdinInspector.BoxGroup("Roots")]
    public GameObject HeaderWDismiss;
    [Sirenix.OdinInspector.BoxGroup("Roots")]
    public GameObject HeaderNoIdle;
    [Sirenix.OdinInspector.BoxGroup("Roots")]
    public GameObject UnderHeaderMenu;
    [Sirenix.OdinInspector.BoxGroup("Roots")]
    public GameObject UnderHeaderMaterials;
    [Sirenix.OdinInspector.BoxGroup("Roots")]
    public GameObject BottomMenu;

    [Sirenix.OdinInspector.BoxGroup("Buttons")]
    public GameObject BoutiqueRoot;
    [Sirenix.OdinInspector.BoxGroup("Buttons")]
    public GameObject DresserRoot;
    [Sirenix.OdinInspector.BoxGroup("Buttons")]
    public GameObject CaptainRoot;
    [Sirenix.OdinInspector.BoxGroup("Buttons")]
    public GameObject PrestigeButton;
    [Sirenix.OdinInspector.BoxGroup("Buttons")]
    public GameObject ClawButton;

    [Sirenix.OdinInspector.BoxGroup("Resources")]
    public TextMeshProUGUI idleCashText;
    [Sirenix.OdinInspector.BoxGroup("Resources")]
    public TextMeshProUGUI cashText;
    [Sirenix.OdinInspector.BoxGroup("Resources")]
    public TextMeshProUGUI moonBitText;
    [Sirenix.OdinInspector.BoxGroup("Resources")]
    public TextMeshProUGUI moonGemText;
    [Sirenix.OdinInspector.BoxGroup("Resources")]
    public TextMeshProUGUI dismissCashText;
    [Sirenix.OdinInspector.BoxGroup("Resources")]
    public TextMeshProUGUI dismissMoonBitText;
    [Sirenix.OdinInspector.BoxGroup("Resources")]
    public TextMeshProUGUI dismissMoonGemText;
    [Sirenix.OdinInspector.BoxGroup("Resources")]
    public TextMeshProUGUI noIdleCashText;
    [Sirenix.OdinInspector.BoxGroup("Resources")]
    public TextMeshProUGUI noIdleMoonBitText;
    [Sirenix.OdinInspector.BoxGroup("Resources")]
    public TextMeshProUGUI noIdleMoonGemText;

    [Sirenix.OdinInspector.BoxGroup("Font Size")]
    public UIFontSizeHelper briefcaseCount;
    [Sirenix.OdinInspector.BoxGroup("Font Size")]
    public UIFontSizeHelper bowCount;
    [Sirenix.OdinInspector.BoxGroup("Font Size")]
    public UIFontSizeHelper scarfCount;
    [Sirenix.OdinInspector.BoxGroup("Font Size")]
    public UIFontSizeHelper capeCount;
    [Sirenix.OdinInspector.BoxGroup("Font Size")]
    public UIFontSizeHelper jetpackCount;

    [Sirenix.OdinInspector.BoxGroup("CTA")]
    public CTAIcon captainCTA;
    [Sirenix.OdinInspector.BoxGroup("CTA")]
    public CTAIcon crewCTA;
    [Sirenix.OdinInspector.BoxGroup("CTA")]
    public CTAIcon boutiqueCTA;
    [Sirenix.OdinInspector.BoxGroup("CTA")]
    public CTAIcon storeCTA;
    [Sirenix.OdinInspector.BoxGroup("CTA")]
    public CTAIcon mapCTA;
    [Sirenix.OdinInspector.BoxGroup("CTA")]
    public CTAIcon clawCTA;
    [Sirenix.OdinInspector.BoxGroup("CTA")]
    public CTAIcon prestigeCTA;
    [Sirenix.OdinInspector.BoxGroup("CTA")]
    public CTAIcon settingsCTA;

    public Image cashIcon;
    public Image cashIconDismiss;

    public RectTransform moneyFlowTransform;
    public RectTransform moonGemFlowTransform;
    public RectTransform dismissMoonGemFlowTransform;
    public RectTransform moonBitTransform;
    public RectTransform giftFlowTransform;
    public RectTransform dismissMoneyFlowTransform;
    public RectTransform noIdleMoonGemFlowTransform;
    public Canvas cashAreaCanvas;
    public GameObject dev_warning_root;

    /// <summary>
    /// Appended to the idle cash rate so it reads as an amount per second.
    /// </summary>
    readonly private static string PER_SEC = "/s";

    /// <summary>
    /// Set in Awake. ShowMenu dereferences it, so a call made before this object awakes finds null.
    /// </summary>
    public static MainGUI instance;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // Polls every frame instead of listening for change events, so any change to the save
        // shows within a frame while this object is active.
        UpdateView();
    }

    public void UpdateView()
    {
        // Nothing is written until the save exists.
        if (null == SaveData.Instance)
            return;

        // Each header variant is refreshed only while its own root is active, so a hidden variant
        // keeps old text until shown. _showMenu calls UpdateView right after switching roots to
        // cover this.
        if (HeaderMenu.activeSelf)
        {
            idleCashText.text = UIUtility.Suffixify(GameCore.GetIdleCashRate(SaveData.CurrentShop.stations, SaveData.CurrentShop.conveyor)) + PER_SEC;
            cashText.text = UIUtility.Suffixify(SaveData.Instance.currShopCurrency);
            // Moonbits are cast to int before suffix formatting, while moongems are written with
            // plain ToString and not abbreviated.
            moonBitText.text = UIUtility.Suffixify((int)SaveData.Instance[ResourceType.moonbit]);
            moonGemText.text = SaveData.Instance[ResourceType.moongem].ToString();
            cashIcon.sprite = UICommonSprites.Instance.GetSpriteForCurrencyType(SaveData.CurrentShop.GetCurrencyType());
        }

        if (HeaderWDismiss.activeSelf)
        {
            dismissCashText.text = UIUtility.Suffixify(SaveData.Instance.currShopCurrency);
            dismissMoonBitText.text = UIUtility.Suffixify((int)SaveData.Instance[ResourceType.moonbit]);
            dismissMoonGemText.text = SaveData.Instance[ResourceType.moongem].ToString();
            cashIconDismiss.sprite = UICommonSprites.Instance.GetSpriteForCurrencyType(SaveData.CurrentShop.GetCurrencyType());
        }

        if (HeaderNoIdle.activeSelf)
        {
            noIdleCashText.text = UIUtility.Suffixify(SaveData.Instance.currShopCurrency);
            noIdleMoonBitText.text = UIUtility.Suffixify((int)SaveData.Instance[ResourceType.moonbit]);
            noIdleMoonGemText.text = SaveData.Instance[ResourceType.moongem].ToString();
        }

        if (UnderHeaderMaterials.activeSelf)
        {
            briefcaseCount.SetText(SaveData.Instance[ResourceType.briefcase].ToString());
            bowCount.SetText(SaveData.Instance[ResourceType.bow].ToString());
            scarfCount.SetText(SaveData.Instance[ResourceType.scarf].ToString());
            capeCount.SetText(SaveData.Instance[ResourceType.cape].ToString());
            jetpackCount.SetText(SaveData.Instance[ResourceType.jetpack].ToString());
        }

        // Uses activeInHierarchy, unlike the checks above, so this is also skipped when a parent
        // of UnderHeaderMenu is inactive, not just when the root itself is off.
        if (UnderHeaderMenu.activeInHierarchy)
        {
            // Probably a temp show/hide until we have cross shop dependencies and progression mapped out
            bool isFirstShop = SaveData.CurrentShop.ShopID.Equals("youngstown");
            // Outside the first shop the prestige button always shows. In the first shop it needs
            // a prestige level above 0 or enough currency. Example: at prestige 0 with a cost of
            // 1000, 999 cash hides it and 1000 shows it.
            bool isReadyForPrestige = SaveData.CurrentShop.prestigeLevel > 0 || (SaveData.Instance.currShopCurrency >= ShopConfigManager.GetPrestigeCost(SaveData.CurrentShop.ShopID));
            PrestigeButton.SetActive(isReadyForPrestige || !isFirstShop);
        }
    }

    public static void ShowMenu(MainGUIConfig config = MainGUIConfig.NormalConfig)
    {
        instance._showMenu(config);
    }

    void _showMenu(MainGUIConfig config)
    {
        // NoView hides the whole HUD and leaves each child root as it was until the next config is
        // applied.
        if (config == MainGUIConfig.NoView)
        {
            gameObject.SetActive(false);
            return;
        }
        // Each root follows its own bit. For example, Header | Bottom turns on HeaderMenu and
        // BottomMenu and turns off the other four roots.
        HeaderMenu.SetActive(HasFlag(config, MainGUIConfig.Header));
        BottomMenu.SetActive(HasFlag(config, MainGUIConfig.Bottom));
        UnderHeaderMenu.SetActive(HasFlag(config, MainGUIConfig.UnderHeader));
        HeaderWDismiss.SetActive(HasFlag(config, MainGUIConfig.HeaderWithDismiss));
        HeaderNoIdle.SetActive(HasFlag(config, MainGUIConfig.HeaderWithNoIdle));
        UnderHeaderMaterials.SetActive(HasFlag(config, MainGUIConfig.UnderHeaderMaterials));
        gameObject.SetActive(true);

        UpdateView();
    }

    public void ShowCurrencyType(string currency)
    {
        // Lets a caller show a currency other than the current shop's, and a null sprite hides
        // both icons instead of showing an empty image. While HeaderMenu or HeaderWDismiss is
        // active, the next UpdateView writes the current shop's amount and sprite back over these.
        Sprite sp = UICommonSprites.Instance.GetSpriteForCurrencyType(currency);
        bool spriteIsNotNull = null != sp;
        cashIcon.enabled = spriteIsNotNull;
        cashIconDismiss.enabled = spriteIsNotNull;
        cashIcon.sprite = sp;
        cashIconDismiss.sprite = sp;
        string formattedCurrency = UIUtility.Suffixify(SaveData.Instance.GetCurrency(currency));
        cashText.text = formattedCurrency;
        dismissCashText.text = formattedCurrency;
    }

    static bool HasFlag(MainGUIConfig flags, MainGUIConfig flag)
    {
        // True when any bit of flag is set in flags, so a flag with several bits matches on
        // partial overlap.
        return (flags & flag) != 0;
    }


    public void DismissButtonClicked()
    {
        UIScreenManager.Instance.Back();
    }

    /// <summary>
    /// Works as a toggle: pressing the button for the screen already in front returns to the root
    /// screen instead of opening that screen again.
    /// </summary>
    public void ToggleScreen(string screenName)
    {
        if (UIScreenManager.Instance.GetActiveScreenName() == screenName)
        {
            UIScreenManager.Instance.BackToRoot();
        }
        else
        {
            UIScreenManager.Instance.Show(screenName);
        }
    }

    /// <summary>
    /// Only moonbit and moongem have flow targets. Every other type returns null, so callers must
    /// check for null before animating toward the result.
    /// </summary>
    public RectTransform GetEndFlowPointForResourceType(ResourceType rt)
    {
        switch (rt)
        {
            case ResourceType.moonbit:
                return moonBitTransform;
            case ResourceType.moongem:
                return moonGemFlowTransform;
            default:
                return null;
        }
    }

    public void ShowCaptainCorner()
    {
        UIScreenManager.Instance.Show<CaptainsCornerScreen>();
    }

    public void ShowStaffEquip()
    {
        UIScreenManager.Instance.Show<DresserScreen>();
    }

    public void ShowBoutique()
    {
        UIScreenManager.Instance.Show<BoutiqueScreen>();
    }

    public void ShowStore()
    {
        UIScreenManager.Instance.Show<StoreScreen>();
    }

    public void ShowMap()
    {
        UIScreenManager.Instance.Show<MapScreen>();
    }

    public void ShowClawPopup()
    {
        // Show<T> returns the opened popup instance, and Show(false) is then called on that
        // instance.
        UIScreenManager.Instance.Show<CraneGamePopup>().Show(false);
    }

    #region Editor

    /// <summary>
    /// Editor buttons preview layouts by calling _showMenu directly, so they do not depend on the
    /// static instance or on any screen being open.
    /// </summary>
    [Sirenix.OdinInspector.Button("[EDITOR] Show Style - Normal")]
    void ShowStyleNormal()
    {
        _showMenu(MainGUIConfig.NormalConfig);
    }

    [Sirenix.OdinInspector.Button("[EDITOR] Show Style - Boutique")]
    void ShowStyleBoutique()
    {
        _showMenu(MainGUIConfig.BoutiqueConfig);
    }

    [Sirenix.OdinInspector.Button("[EDITOR] Show Style - Map")]
    void ShowStyleMap()
    {
        _showMenu(MainGUIConfig.HeaderWithDismiss);
    }

    #endregion
}
