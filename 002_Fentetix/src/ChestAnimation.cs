/*
 * Plays the chest-opening sequence and grants its rewards. StartAnimation spawns the chest prefab
 * and rolls the drops into a list of DropRewardData. It writes every drop into save data or earns
 * it as currency, and bumps the chest record, all before anything is shown. OnButtonTap then steps
 * a small state machine held in m_animationIndex: open the chest, reveal drops one at a time, show
 * all drops together, then close. Taps come from the player, the intro tween, the chest's
 * OnOpenComplete event and AutoTapRoutine; m_allowClickthrough and m_closePauseTimer decide
 * whether a tap is accepted.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChestAnimation : MonoBehaviour
{
    // DOTWEEN ANIM ID CONSTANTS //
    const string CHEST_ANIM_ID = "ChestDropTween";

    // INSPECTOR //
    public CanvasGroup revealDisplayRoot;
    public CanvasGroup cardFadeGroup;
    public CanvasGroup revealInfoFadeGroup;
    public CanvasGroup fullLootRoot;

    public CanvasGroup captainCardFadeGroup;
    public CanvasGroup captainCardCountFadeGroup;

    public RectTransform cardTransform;
    public RectTransform spawnEndLocation;
    public RectTransform chestRootTransform;
    public RectTransform captainCardroot;

    public TextMeshProUGUI revealCurrAmount;
    public TextMeshProUGUI captainCardRevealCurrAmount;
    public TextMeshProUGUI revealTitleText;
    public TextMeshProUGUI revealSubtitleText;

    public I2.Loc.Localize revealTitleLoc;
    public I2.Loc.Localize revealSubtitleLoc;

    public ChestAnimationItem revealCard;
    public ChestAnimationItem revealCurrentCondition;

    public UICardView captainCardView;
    public UnityEngine.UI.LayoutGroup lootLayoutGroup;

    public ChestAnimationItem[] preloadedLootItems;

    // DELEGATES
    public Action OnAnimComplete;

    // PRIVATE MEMBERS //
    ChestPopupPrefab m_chest;

    /// <summary>
    /// Stage of the sequence: 0 waits to open the chest, 1 reveals drops one per tap, 2 shows the
    /// summary on the next tap, and 3 means the summary is up and the next accepted tap closes.
    /// </summary>
    int m_animationIndex = 0;
    /// <summary>
    /// Index into m_drops of the next drop to reveal; reset to 0 by StartAnimation.
    /// </summary>
    int m_dropIndex = 0;

    ChestSize m_size;

    List<DropRewardData> m_drops;
    bool m_transitionInComplete = false;

    Coroutine m_autoTapRoutine;
    /// <summary>
    /// Becomes true two seconds after the summary appears; until then taps in stage 3 do nothing.
    /// </summary>
    bool m_closePauseTimer = false;

    /// <summary>
    /// Cleared while a captain card reveal plays and set again by a timer; OnButtonTap returns
    /// early and AutoTapRoutine waits while it is false.
    /// </summary>
    bool m_allowClickthrough = true;

    // PRIVATE CLASSES //
    class DropRewardData
    {
        public ResourceType resourceType;
        public int dropCount;
        /// <summary>
        /// For captain cards this holds the card id passed to CardManager.GetCardForId; isNew is
        /// set only for captain cards.
        /// </summary>
        public string blueprintName;
        public bool isNew;
        public DropRewardData(ResourceType p_rt, int p_count, string p_bpName = "")
        {
            resourceType = p_rt;
            dropCount = p_count;
            blueprintName = p_bpName;
        }
    }

    // MONOBEHAVIOUR METHODS //
    void OnEnable()
    {
        // The click-block source stays registered while this object is active; closing calls
        // SetActive(false), which runs OnDisable and unregisters it.
        UIScreenManager.Instance.RegisterClickBlockSource("ChestAnimation");
    }

    void OnDisable()
    {
        UIScreenManager.Instance.UnregisterClickBlockSource("ChestAnimation");
    }

    // PUBLIC METHODS //
    public void StartAnimation(ChestSize size)
    {
        // The same component is reused for each chest, so both flags are reset before the new
        // intro tween can call OnButtonTap.
        m_closePauseTimer = false;
        m_transitionInComplete = false;
        GameObject prefab = null;
        ChestDataController.instance.GetChestOpenPrefab(size, out prefab);

        // Spawn ChestRoot
        var go = Instantiate(prefab);
        m_chest = go.GetComponent<ChestPopupPrefab>();

        // The spawned chest sits under chestRootTransform at zero scale, rotation and position,
        // and its TransitionIn tween starts from that state.
        go.transform.SetParent(chestRootTransform);
        go.transform.localScale = Vector3.zero;
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localPosition = Vector3.zero;

        // Init animation vars
        m_animationIndex = 0;
        m_dropIndex = 0;

        m_size = size;

        var dropTween = m_chest.TransitionIn(0.3f);
        // Two taps arrive without player input: the intro tween's completion runs stage 0 (Open),
        // and OnOpenComplete then runs stage 1, revealing the first drop.
        m_chest.OnOpenComplete += OnButtonTap;

        dropTween.OnComplete(() =>
        {
            m_transitionInComplete = true;
            OnButtonTap();
        });

        // Hide every display group so nothing shows until the first reveal fades it in.
        revealInfoFadeGroup.alpha = 0;
        cardFadeGroup.alpha = 0;
        revealDisplayRoot.alpha = 0;
        fullLootRoot.alpha = 0;


        var chestData = ChestDefinitions.GetChest(size);
        var drops = chestData.RollDrops();

        // Drops are listed as currencies, then blueprints, then captain cards; both the one-by-one
        // reveal and the summary follow this order.
        m_drops = new List<DropRewardData>();


        // MOON CURRENCY //
        foreach (var currency in drops.resourceDict)
        {
            m_drops.Add(new DropRewardData(currency.Key, currency.Value));
        }
        // BLUEPRINTS //
        foreach (var blueprint in drops.blueprintDict)
        {
            m_drops.Add(new DropRewardData(ResourceType.blueprint, blueprint.Value, blueprint.Key));
        }
        // CAPTAIN CARDS //
        foreach (var card in drops.cardDict)
        {
            DropRewardData rewardData = new DropRewardData(ResourceType.captaincard, card.Value, card.Key);
            var data = CardManager.GetCardForId(card.Key);
            rewardData.isNew = !data.IsUnlocked();
            m_drops.Add(rewardData);

            // Make sure it has its resources for if it's the first time
            data.GetResources();
        }

        // ADD REWARDS TO SAVE DATA //
        for (int i = 0; i < m_drops.Count; i++)
        {
            var drop = m_drops[i];
            if (drop.resourceType == ResourceType.blueprint)
            {
                // BLUEPRINTS //
                if (SaveData.Instance.wearableLevels.ContainsKey(drop.blueprintName))
                {
                    WearableSaveData wsd = SaveData.Instance.wearableLevels[drop.blueprintName];
                    wsd.blueprints += drop.dropCount;
                }
                else
                {
                    SaveData.Instance.wearableLevels.Add(drop.blueprintName,
                        new WearableSaveData()
                        {
                            level = 0,
                            blueprints = drop.dropCount
                        });
                }
            }
            else if (drop.resourceType == ResourceType.captaincard)
            {
                // CAPTAIN CARDS //
                CardSaveData csd = null;
                // TryGetValue leaves csd null when the card has no entry yet, which picks the add
                // branch below.
                SaveData.Instance.cardSaveData.TryGetValue(drop.blueprintName, out csd);
                // null check //
                // add if not present //
                if (csd == null)
                {
                    csd = new CardSaveData()
                    {
                        id = drop.blueprintName,
                        count = drop.dropCount
                    };
                    SaveData.Instance.cardSaveData.Add(drop.blueprintName, csd);
                }
                else
                {
                    // update count if present //
                    csd.count += drop.dropCount;
                }
            }
            else
            {
                // Every other resource type goes through CurrencyManager with a source of "chest_"
                // plus the size name, for example "chest_Small".
                CurrencyManager.Earn(drop.resourceType, drop.dropCount, "chest_" + size.ToString());
            }
        }
        
        // Increment Chest Record
        switch (size)
        {
            case ChestSize.Bit:
            case ChestSize.BitFTE:
                RecordsController.IncrementRecord(CoffeeRecord.BitChestsOpened);
                break;
            case ChestSize.Small:
                RecordsController.IncrementRecord(CoffeeRecord.SmallGiftsOpened);
                break;
            case ChestSize.Medium:
                RecordsController.IncrementRecord(CoffeeRecord.MediumGiftsOpened);
                break;
            case ChestSize.Large:
                RecordsController.IncrementRecord(CoffeeRecord.LargeGiftsOpened);
                break;
        }
    }

    public void OnButtonTap()
    {
        // Taps are ignored until the intro tween finishes, since the chest cannot open before it
        // lands.
        if (!m_transitionInComplete)
        {
            return;
        }

        if (!m_allowClickthrough)
        {
            return;
        }

        // A manual tap cancels the pending auto-tap, so one wait cannot advance the sequence a
        // second time.
        if (m_autoTapRoutine != null)
        {
            StopCoroutine(m_autoTapRoutine);
            m_autoTapRoutine = null;
        }

        if (m_animationIndex == 0)
        {
            m_chest.Open();
            m_animationIndex++;
        }
        else if (m_animationIndex == 1)
        {
            RevealSingleDrop();
        }
        else if (m_animationIndex == 2)
        {
            // Need to add a little pause timer to prevent spamming Complete all Animation.
            m_closePauseTimer = false;
            // The single-drop panel stops taking input while it fades out behind the summary.
            revealDisplayRoot.interactable = false;
            revealDisplayRoot.blocksRaycasts = false;
            CoroutineUtil.SimpleTimer(2f, () => { m_closePauseTimer = true; });
            RevealAllDrops();
            m_animationIndex++;
        }
        else if (m_closePauseTimer)
        {
            // close the chest display
            gameObject.SetActive(false);
            // The handler is removed so the chest's OnOpenComplete no longer calls into this
            // reused component.
            if (null != m_chest)
            {
                m_chest.OnOpenComplete -= OnButtonTap;
            }

            Destroy(m_chest.gameObject);
            m_chest = null;

            if (OnAnimComplete != null)
            {
                OnAnimComplete();
            }

            return;
        }

        // Each step except the summary schedules an auto-tap, so the chest opens and drops advance
        // on their own; closing always needs a tap after the pause.
        if (m_animationIndex != 3)
        {
            m_autoTapRoutine = StartCoroutine(AutoTapRoutine());
        }
    }

    public void OnSkipButton()
    {
        // Jumps straight to the summary step; the early returns in OnButtonTap still apply, so
        // skipping does nothing during the intro or a blocked card reveal.
        m_animationIndex = 2;
        OnButtonTap();
    }
    // PRIVATE METHODS //
    void RevealSingleDrop()
    {
        // Example with three drops: taps take indices 0, 1 and 2, and after the third m_dropIndex
        // is 3, so m_animationIndex moves to 2 and the next tap shows the summary.
        var drop = m_drops[m_dropIndex];
        m_dropIndex++;

        if (m_dropIndex >= m_drops.Count)
        {
            m_animationIndex++;
        }

        // Only tweens tagged with CHEST_ANIM_ID are stopped; the card movement tweens are not
        // tagged.
        DOTween.Kill(CHEST_ANIM_ID);

        revealDisplayRoot.alpha = 1f;
        revealDisplayRoot.interactable = true;
        revealDisplayRoot.blocksRaycasts = true;
        cardFadeGroup.alpha = 0f;
        revealInfoFadeGroup.alpha = 0f;

        captainCardFadeGroup.alpha = 0f;
        captainCardCountFadeGroup.alpha = 0f;

        if (drop.resourceType != ResourceType.captaincard)
        {
            RevealBlueprintOrResourceDrop(drop);
        }
        else
        {
            RevealCaptainCardDrop(drop);
        }
    }

    void RevealCaptainCardDrop(DropRewardData bpDrop)
    {
        var data = CardManager.GetCardForId(bpDrop.blueprintName);
        captainCardView.AssignCard(data);

        m_allowClickthrough = false;

        float duration = 0.5f;

        captainCardView.backFadeGroup.alpha = 1f;
        captainCardView.frontFadeGroup.alpha = 0f;
        captainCardView.mainFadeGroup.alpha = 0f;
        captainCardFadeGroup.alpha = 1f;

        var rt = captainCardView.transform;
        // Parenting to the chest's spawn point and zeroing the local position puts the card at the
        // chest; moving it under captainCardroot keeps that world position, so DOLocalMove to zero
        // slides it out from the chest.
        rt.SetParent(m_chest.spawnPosition);
        rt.localPosition = Vector3.zero;
        rt.SetParent(captainCardroot);
        rt.localScale = Vector3.one * 0.5f;

        rt.DOLocalMove(Vector3.zero, duration);
        rt.DOScale(Vector3.one, duration);
        captainCardView.mainFadeGroup.DOFade(1f, duration);

        captainCardView.ShowBack();
        
        //    animation steps    //
        // 1. wait for description to come out
        // 2. flip the card
        float offsetWait1 = bpDrop.isNew ? 1f : 0.2f;
        float cardIncreaseDelay = duration + offsetWait1;

        // Now flip the card after 1 second delay for new drops
        CoroutineUtil.SimpleTimer(cardIncreaseDelay, () =>
        {
            captainCardView.DoRevealAnimation(bpDrop.isNew);
        });

        // 3. show the reward again
        if (!bpDrop.isNew)
        {
            CoroutineUtil.SimpleTimer(cardIncreaseDelay + 1f, () =>
            {
                // Save data already includes this drop, so the bar runs from the old count to the
                // new one, for example 4 to 7 when 3 cards drop onto a saved 7.
                captainCardView.IncreaseCardCount(data.saveData.count - bpDrop.dropCount, data.saveData.count, data.CountForUpgrade());
                captainCardCountFadeGroup.DOFade(1, 0.5f).OnComplete(() =>
                {
                    captainCardRevealCurrAmount.transform.DOPunchScale(Vector3.one * 0.5f, 0.25f, 10, 0);
                });
                captainCardRevealCurrAmount.color = ColorConstants.GetColorForRarity(data.rarity);
                captainCardRevealCurrAmount.text = "+" + bpDrop.dropCount;
            });
        }

        if (!m_allowClickthrough)
        {
            // m_allowClickthrough was cleared above, so this timer always runs and is the only
            // place that turns input back on after a card reveal.
            CoroutineUtil.SimpleTimer(cardIncreaseDelay + (bpDrop.isNew ? 4 : 2.5f), () => { m_allowClickthrough = true; });
        }
    }

    void RevealBlueprintOrResourceDrop(DropRewardData bpDrop)
    {
        // Same reparenting as the captain card: start at the chest's spawn point, then slide to
        // spawnEndLocation.
        cardTransform.SetParent(m_chest.spawnPosition);
        cardTransform.localPosition = Vector3.zero;

        cardTransform.SetParent(spawnEndLocation);
        float duration = 0.25f;

        cardTransform.DOLocalMove(Vector3.zero, duration);

        cardFadeGroup.DOFade(1f, duration).SetId(CHEST_ANIM_ID);
        revealInfoFadeGroup.DOFade(1, duration).SetDelay(duration * 0.5f).SetId(CHEST_ANIM_ID);
        revealCard.DisplayData(bpDrop.resourceType, bpDrop.dropCount, "+", bpDrop.blueprintName);

        // The general total comes from SaveData's indexer; a blueprint uses its own wearable count
        // instead when it has an entry.
        long amount = SaveData.Instance[bpDrop.resourceType];

        if (bpDrop.resourceType == ResourceType.blueprint)
        {
            if (SaveData.Instance.wearableLevels.ContainsKey(bpDrop.blueprintName))
            {
                amount = SaveData.Instance.wearableLevels[bpDrop.blueprintName].blueprints;
            }
        }

        // Example: holding 120 after a drop of 20 shows 100 in the current-amount panel and counts
        // up to 120.
        double preAmt = amount - bpDrop.dropCount;
        double postAmt = amount;
        float tweenValue = (float)preAmt;

        revealCurrentCondition.DisplayData(bpDrop.resourceType, (int)preAmt, "", bpDrop.blueprintName);
        if (bpDrop.resourceType != ResourceType.blueprint)
        {
            // Resource terms are built as "RESOURCES/" plus the type name plus "_plural";
            // blueprints use the wearable's name and its rarity term instead.
            revealTitleLoc.SetTerm("RESOURCES/" + bpDrop.resourceType + "_plural");
            revealSubtitleLoc.SetTerm("RESOURCES/crafting_title");
            revealTitleText.color = Color.white;
            revealSubtitleText.color = Color.white;
        }
        else
        {
            revealTitleLoc.SetTerm("WEARABLE/" + bpDrop.blueprintName);
            var rarity = WearableManager.Instance.AllWearableData[bpDrop.blueprintName].rarity;
            revealSubtitleLoc.SetTerm("RARITY/" + rarity);

            revealTitleText.color = ColorConstants.GetColorForRarity_Light(rarity);
            revealSubtitleText.color = ColorConstants.GetColorForRarity_Light(rarity);
        }

        // The counter starts after the first fade ends and shows the rounded tweened value.
        DOTween.To(() => tweenValue, x => {
            tweenValue = x;
            revealCurrAmount.text = Mathf.Round(tweenValue).ToString();
        }, (float)postAmt, duration).SetDelay(duration).SetId(CHEST_ANIM_ID);
    }

    void RevealAllDrops()
    {
        float duration = 0.3f;

        revealDisplayRoot.DOFade(0, duration);
        fullLootRoot.DOFade(1, duration).SetDelay(duration);

        // The preloaded items fix how many drops the summary can show; items past m_drops.Count
        // are hidden, and drops past the array length are not shown.
        for (int i = 0; i < preloadedLootItems.Length; i++)
        {
            if (i >= m_drops.Count)
            {
                // if there are less rewards than items, hide the rest
                preloadedLootItems[i].gameObject.SetActive(false);
            }
            else
            {
                // if there are enough rewards, set em up!
                var item = preloadedLootItems[i];
                item.gameObject.SetActive(true);

                DropRewardData drop = m_drops[i];
                item.DisplayData(drop.resourceType, drop.dropCount, "+", drop.blueprintName);
                item.fadeGroup.alpha = 0f;

                // Items fade in one after another, 0.15 s apart; the fourth item, index 3, starts
                // at 0.45 s.
                item.fadeGroup.DOFade(1, 0.3f).SetDelay(i * 0.15f).SetEase(Ease.OutQuad).SetId(CHEST_ANIM_ID);
            }
        }
    }

    IEnumerator AutoTapRoutine()
    {
        // After two seconds it also waits for any card reveal to re-allow input, so an auto-tap is
        // never swallowed by the early return.
        yield return new WaitForSeconds(2f);

        while (!m_allowClickthrough)
        {
            yield return null;
        }

        OnButtonTap();
    }
}
