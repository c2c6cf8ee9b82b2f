/*
 * Drives the lobby's staff and customer flow. Start builds the unlock outlines, ability buttons
 * and upgrade panels from the current shop's saved automation flags, then subscribes to two
 * events. When a customer reaches the front of the top line and a captain exists, the captain
 * plays an animation; a second later the first customer in line is served coffee and walked out.
 * SetupCaptain and SetupCashierManager spawn or remove the automated staff to match the save data.
 * Each finished marketing task can trigger a megaphone shout tween on the cashier manager, one at
 * a time.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Fentetix;
using Newtonsoft.Json;

public class GameScreenLobby : MonoBehaviour
{
    [Sirenix.OdinInspector.BoxGroup("Layout")]
    public RectTransform captainFlowRoot;

    public CharacterLineView topLineView;
    public CharacterView captainCharacter;
    public CharacterView cashierManagerCharacter;
    public AbilityTimerView abilityView;
    public TaskView marketerTaskView;

    [Sirenix.OdinInspector.BoxGroup("Prefabs")]
    public GameObject cashierManagerUpgradePrefab;
    [Sirenix.OdinInspector.BoxGroup("Prefabs")]
    public GameObject conveyorManagerUpgradePrefab;
    [Sirenix.OdinInspector.BoxGroup("Prefabs")]
    public GameObject cashierManagerOutlinePrefab;
    [Sirenix.OdinInspector.BoxGroup("Prefabs")]
    public GameObject conveyorManagerOutlinePrefab;
    [Sirenix.OdinInspector.BoxGroup("Prefabs")]
    public GameObject abilityButtonsPrefab;
    [Sirenix.OdinInspector.BoxGroup("Prefabs")]
    public GameObject marketerTaskViewPrefab;

    [Sirenix.OdinInspector.BoxGroup("Managers")]
    public CanvasGroup cashierManagerShoutFadeGroup;
    [Sirenix.OdinInspector.BoxGroup("Managers")]
    public MarketingManagerUnlockView marketingManagerUnlockView;

    [Sirenix.OdinInspector.BoxGroup("Spawn locations")]
    public RectTransform captainUnlockRoot;
    [Sirenix.OdinInspector.BoxGroup("Spawn locations")]
    public RectTransform cashierManagerUnlockRoot;
    [Sirenix.OdinInspector.BoxGroup("Spawn locations")]
    public GameObject cashierUpgradeRoot;
    [Sirenix.OdinInspector.BoxGroup("Spawn locations")]
    public GameObject conveyorUpgradeRoot;
    [Sirenix.OdinInspector.BoxGroup("Spawn locations")]
    public GameObject abilityButtonRoot;
    [Sirenix.OdinInspector.BoxGroup("Spawn locations")]
    public RectTransform cashierManagerCharacterRoot;
    [Sirenix.OdinInspector.BoxGroup("Spawn locations")]
    public RectTransform conveyorManagerCharacterRoot;
    [Sirenix.OdinInspector.BoxGroup("Spawn locations")]
    public RectTransform marketerTaskViewRoot;

    /// <summary>
    /// Keeps shouts from overlapping: OnMarketTaskFinish clears it when a shout starts, and it
    /// turns true again only in the last tween callback.
    /// </summary>
    bool m_shoutReady = true;

    void Start()
    {
        // With an automated cashier the unlock slot is hidden. Otherwise an outline is spawned
        // there, and its MarketingManagerUnlockView replaces whatever the inspector field held.
        if (SaveData.CurrentShop.cashierAutomated)
        {
            cashierManagerUnlockRoot.gameObject.SetActive(false);
        }
        else
        {
            marketingManagerUnlockView = Instantiate(cashierManagerOutlinePrefab, cashierManagerUnlockRoot).GetComponent<MarketingManagerUnlockView>();
        }

        if (SaveData.CurrentShop.conveyor.isAutomated)
        {
            captainUnlockRoot.gameObject.SetActive(false);
        }
        else
        {
            Instantiate(conveyorManagerOutlinePrefab, captainUnlockRoot);
        }

        GameObject go = Instantiate(abilityButtonsPrefab, abilityButtonRoot.transform);
        abilityView = go.GetComponent<AbilityTimerView>();
        // Ability setup uses the card for the captain id stored in the save, not the captain
        // character on screen.
        GameScreen.Instance.SetupAbility(CardManager.GetCardForId(SaveData.CurrentShop.equippedCaptain));

        Instantiate(cashierManagerUpgradePrefab, cashierUpgradeRoot.transform);
        Instantiate(conveyorManagerUpgradePrefab, conveyorUpgradeRoot.transform);

        // Removing before adding means a handler that is already attached once is not attached a
        // second time, so one arrival does not start two orders.
        topLineView.OnReachFrontOfLine -= OnCharacterReachFrontOfLine;
        topLineView.OnReachFrontOfLine += OnCharacterReachFrontOfLine;

        GameScreen.Instance.marketerController.task.OnComplete -= OnMarketTaskFinish;
        GameScreen.Instance.marketerController.task.OnComplete += OnMarketTaskFinish;
    }

    public void Init()
    {
        // Each call spawns a new task view and replaces the reference. Update does nothing with it
        // until this has run.
        GameObject go = Instantiate(marketerTaskViewPrefab, marketerTaskViewRoot);
        marketerTaskView = go.GetComponent<TaskView>();
    }

    void Update()
    {
        if (null != marketerTaskView)
            marketerTaskView.UpdateView();
    }

    public void GiveConveyorOrder()
    {
        StartCoroutine(_GiveConveyorOrder());
    }

    void OnCharacterReachFrontOfLine(CharacterView p_cv)
    {
        RectTransform rt = p_cv.transform as RectTransform;
        // Compares squared lengths so no square root is needed. With offset 100 the threshold is
        // 100*100+10 = 10010, so a character at (100, 0), squared length 10000, counts as at the
        // front, while one at (101, 0), squared length 10201, does not.
        if (rt.anchoredPosition.sqrMagnitude < topLineView.offset * topLineView.offset + 10
            && null != captainCharacter)
        {
            GiveConveyorOrder();
        }
    }

    IEnumerator _GiveConveyorOrder()
    {
        // Without a captain the one-second wait is skipped and the customer is served at once.
        if (null != captainCharacter)
        {
            captainCharacter.DoRandomCaptain(() =>
            {
                // The captain may be destroyed by SetupCaptain while the animation plays, so the
                // callback checks again before idling.
                if (null != captainCharacter)
                {
                    captainCharacter.DoIdle();
                }
            });

            yield return new WaitForSeconds(1f);
        }

        CharacterView cv = topLineView.GetFirstCharacterInLine();
        if (null != cv)
        {
            // The line changes only once the coffee animation finishes: the customer is removed
            // from the front, given the coffee cup outfit, then sent out. cv is captured, so the
            // callback acts on the same character even if the line has changed in the meantime.
            cv.DoGetCoffee(() =>
            {
                topLineView.RemoveFirstCharacterInLine();
                cv.SpineHelperInstance.SetOutfitSingle(WearableManagerData.Instance.CoffeeCupResource, true);

                topLineView.ExitLineCharacter(cv);
            });
        }
    }

    public void SetupCaptain(string captainSkin)
    {
        // Save data decides the outcome. Without conveyor automation, any existing captain is
        // destroyed. With it, an existing captain is kept as it is and captainSkin is ignored, so
        // only the first call creates one; RefreshCaptian changes the skin later.
        if (!SaveData.CurrentShop.conveyor.isAutomated)
        {
            if (null != captainCharacter)
                Destroy(captainCharacter.gameObject);
            return;
        }

        if (null != captainCharacter)
        {
            return;
        }

        captainUnlockRoot.gameObject.SetActive(false);

        CharacterView captain = CharacterManager.GetCaptain(captainSkin: captainSkin);
        CharacterManager.SetCaptain(captain);

        captain.AttachToTransform(conveyorManagerCharacterRoot);
        // As the first sibling, the captain is drawn behind the other children of
        // conveyorManagerCharacterRoot.
        captain.transform.SetAsFirstSibling();

        captain.SpineHelperInstance.FaceDirection(faceRight: false);

        captainCharacter = captain;
    }

    public void RefreshCaptian()
    {
        if (captainCharacter != null)
        {
            // Reads the skin from the saved equipped captain rather than from a parameter, so the
            // save must be updated before this is called.
            captainCharacter.SpineHelperInstance.SetSkin(SaveData.CurrentShop.equippedCaptain);
        }
    }

    public void SetupCashierManager(CharacterDetails cDetails = null)
    {
        // Follows the same pattern as SetupCaptain but keyed on cashierAutomated. cDetails is only
        // used when a new cashier is created.
        if (!SaveData.CurrentShop.cashierAutomated)
        {
            if (null != cashierManagerCharacter)
                Destroy(cashierManagerCharacter.gameObject);
            return;
        }

        if (null != cashierManagerCharacter)
        {
            return;
        }

        cashierManagerUnlockRoot.gameObject.SetActive(false);

        CharacterView cashier = CharacterManager.GetEmployee();
        cashier.AttachToTransform(cashierManagerCharacterRoot);

        cashier.SpineHelperInstance.FaceDirection(faceRight: false);
        cashier.SetLayer(LayerMask.NameToLayer("GameCharacterManager"));

        if (cDetails == null)
        {
            cashier.SetupOutfitWithCache(SaveData.CurrentShop.employeeOutfit, null, false, true);
        }
        else
        {
            cashier.SetupOutfitWithCache(SaveData.CurrentShop.employeeOutfit, cDetails, false, false, true);
        }

        // The megaphone is applied after the saved outfit, on top of it.
        cashier.SpineHelperInstance.SetOutfitSingle(WearableManagerData.Instance.MegaPhoneResource, true);


        cashierManagerCharacter = cashier;
    }

    /// <summary>
    /// Runs on every marketer task completion, but starts a shout only when a cashier manager
    /// exists and no shout is running. Other completions are dropped, not queued.
    /// </summary>
    void OnMarketTaskFinish()
    {
        if (null != cashierManagerCharacter && m_shoutReady)
        {
            m_shoutReady = false;

            // Timeline: 0.3 s fade-in and bounce up from half scale, then a 0.5 s hold, then 0.3 s
            // fade and shrink. The shout is ready again about 1.1 s after it starts.
            float animDuration = 0.3f;

            cashierManagerCharacter.SpineHelperInstance.PlayAnimationString("ani_next", false);
            cashierManagerShoutFadeGroup.alpha = 0f;
            cashierManagerShoutFadeGroup.transform.localScale = Vector3.one * 0.5f;

            cashierManagerShoutFadeGroup.DOFade(1f, animDuration);
            cashierManagerShoutFadeGroup.transform.DOScale(1f, animDuration).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                float delay = 0.5f;
                cashierManagerShoutFadeGroup.DOFade(0f, animDuration).SetDelay(delay);
                cashierManagerShoutFadeGroup.transform
                    .DOScale(Vector3.one * 0.5f, animDuration)
                    .SetDelay(delay)
                    .OnComplete(() =>
                    {
                        // The cashier returns to idle only after the bubble has fully shrunk.
                        cashierManagerCharacter.DoIdle();
                        m_shoutReady = true;
                    });
            });
        }
    }
}
