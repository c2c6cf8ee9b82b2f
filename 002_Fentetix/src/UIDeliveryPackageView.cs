/*
 * Shows one delivery slot from save data: the package, a countdown or ready label, an item bubble
 * and an unlock-now button priced in moongems. EnableView reveals the slot after an optional
 * delay, and UpdateView refreshes it on each delivery tick. UnlockNowClick zeroes the remaining
 * time. CollectClick hands a finished package to the chest or wearable opening flow and then hides
 * everything again.
 */
using DG.Tweening;
using Fentetix;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDeliveryPackageView : MonoBehaviour
{
    private const string ArrivesLocTerm = "BOUTIQUE/PKG_ARRIVES";
    private const string ReadyLocTerm = "BOUTIQUE/PKG_READY";
    /// <summary>
    /// Number of UpdateView calls between bubble animations.
    /// </summary>
    private const int BubbleBounceRate = 5;
    
    public int SlotIndex;
    public bool IsFTEItem;
    public RectTransform PkgRect;
    public RectTransform ItemBubbleRect;
    public CanvasGroup ItemBubbleCG;
    public Image PkgImg, ItemImg;
    public TextMeshProUGUI PkgTimerTxt;
    public Localize PkgTimerLoc;
    public LocalizationParamsManager PkgTimerParams;
    public TextMeshProUGUI moonGemInstantUnlockCostText;
    public RectTransform UnlockNowRect;
    public CanvasGroup UnlockNowCG;
    private int bubbleTick;
    private Tweener bubbleAni;

    void Awake()
    {
        ResetState();
    }

    private void ResetState()
    {
        PkgImg.enabled = false;
        PkgTimerTxt.enabled = false;
        ItemBubbleCG.alpha = 0;
        UnlockNowCG.alpha = 0;
        UnlockNowCG.blocksRaycasts = false;
    }
    
    public void EnableView(float delay = 0)
    {
        if (SaveData.Instance.deliverySlots[SlotIndex] == null)
        {
            return;
        }
        var data = SaveData.Instance.deliverySlots[SlotIndex];

        if ((bool) data.isChest)
        {
            ItemImg.sprite = ScriptableSingleton<UICommonSprites>.Instance[data.chestSize];
        } else {
            ItemImg.sprite = SpriteDataMapping<WearableIcons>.Instance.GetIcon(SaveData.Instance.deliverySlots[SlotIndex].wearableName);
        }
        
        // The slot is read again inside the delayed callback because it may be collected or
        // cleared during the delay. The unlock button only pops in when at least 10 seconds
        // remain.
        StartCoroutine(CoroutineUtil.SimpleTimerEnumerator(delay, () => {
            PkgImg.enabled = true;
            PkgTimerTxt.enabled = true;
            // Setting the counter to the rate means the next UpdateView raises it to 6, which
            // passes the check. The bubble therefore appears on the first tick and then every 5
            // ticks.
            bubbleTick = BubbleBounceRate;
            
            if (SaveData.Instance.deliverySlots[SlotIndex] != null && SaveData.Instance.deliverySlots[SlotIndex].remainingSeconds >= 10)
            {
                UnlockNowCG.blocksRaycasts = true;
                UnlockNowRect.localScale = Vector3.one * 0.2f;
                UnlockNowRect.DOScale(Vector3.one, 0.5f);
                UnlockNowCG.DOFade(1, 0.5f);
            }
        }));
    }
    
    public void UpdateView()
    {

        if (SaveData.Instance.deliverySlots[SlotIndex] != null)
        {
            var data = SaveData.Instance.deliverySlots[SlotIndex];

            if (data.remainingSeconds > 0)
            {
                PkgTimerLoc.SetTerm(ArrivesLocTerm);
                PkgTimerParams.SetParameterValue(Localizer.NUM_KEY, UIUtility.SecondsToTimeCharString(data.remainingSeconds));
                if (data.chestSize != ChestSize.BitFTE && !IsFTEItem)
                {
                    moonGemInstantUnlockCostText.text = CurrencyManager.GetInstantUnlockGemCost(data.remainingSeconds).ToString();
                }
            } else {
                PkgTimerLoc.SetTerm(ReadyLocTerm);
                
                // Only a fully shown button fades out here. A button still fading in has alpha
                // below 1, so it is skipped and caught on a later tick.
                if (UnlockNowCG.alpha == 1)
                {
                    UnlockNowCG.blocksRaycasts = false;
                    UnlockNowCG.DOFade(0, 0.5f);    
                }
            }
            
            bubbleTick++;
            if(bubbleTick >= BubbleBounceRate)
            {
                bubbleTick = 0;
                BubbleBounceAnimation();
            }
        }
    }

    public void UnlockNowClick()
    {
        if (SaveData.Instance.deliverySlots[SlotIndex] != null)
        {
            var data = SaveData.Instance.deliverySlots[SlotIndex];
            // FTE deliveries skip the gem charge entirely.
            if(data.chestSize == ChestSize.BitFTE || IsFTEItem)
            {
                data.remainingSeconds = 0;
                UpdateView();
                return;
            }
            
            var cost = CurrencyManager.GetInstantUnlockGemCost(SaveData.Instance.deliverySlots[SlotIndex].remainingSeconds);
            // If the spend fails, nothing changes and the timer keeps running.
            if (CurrencyManager.Spend(ResourceType.moongem, cost, "speedup_delivery"))
            {
                data.remainingSeconds = 0;
                UpdateView();
                AudioController.Play("unlock_now_with_gems");
            }
        }
    }
    
    public void CollectClick()
    {
        // Collection needs remaining time below 1, matching the ready state that UpdateView shows
        // at zero.
        if (SaveData.Instance.deliverySlots[SlotIndex] != null && SaveData.Instance.deliverySlots[SlotIndex].remainingSeconds < 1)
        {
            ItemBubbleCG.DOFade(0, 0.5f);
            // The data and wearable name are read before CollectPackage, so they stay on hand for
            // the opening animation whatever that call does to the slot.
            var dData = SaveData.Instance.deliverySlots[SlotIndex];
            var wName = SaveData.Instance.deliverySlots[SlotIndex].wearableName;
            DeliveryController.CollectPackage(SlotIndex);
            AudioController.Play("craft_collect_start");
            if ((bool) dData.isChest) {
                ChestDataController.instance.StartChestOpen(dData.chestSize);
            } else {
                UIDeliveryOpenAnimation.Create(PkgRect, wName);    
            }
            ResetState();
        }
    }

    private void BubbleBounceAnimation()
    {
        if (ItemBubbleCG.alpha != 1)
        {
            ItemBubbleRect.localScale = Vector3.one * 0.2f;
            ItemBubbleRect.DOScale(Vector3.one, 0.5f);
            ItemBubbleCG.DOFade(1, 0.5f);
        } else {
            if (bubbleAni != null)
            {
                // Completing the previous hop first snaps the bubble back to its resting height,
                // since a two-loop yoyo ends where it started. This keeps the hops from drifting.
                bubbleAni.Complete();
                bubbleAni.Kill();
            }
            // Each hop rises 35 units and returns over 0.6s. Each slot waits 0.2s times its index
            // (slot 2 waits 0.4s), which staggers the slots.
            bubbleAni = ItemBubbleRect.DOLocalMoveY(35, 0.3f).SetEase(Ease.InSine).SetLoops(2, LoopType.Yoyo).SetDelay(SlotIndex * 0.2f);
        }
    }
}
