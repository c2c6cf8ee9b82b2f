/*
 * Walks the player through the redemption bundles queued in save data, one at a time. Show starts
 * with the layout hidden, and ShowNextGroup fades it out, takes the first queued bundle as
 * current, fills the item slots through UpdateView and fades back in. OnCollectButton removes that
 * bundle from the queue and adds its currencies, free chests and free store items to save data. It
 * then shows the next bundle or transitions out. SpawnFlowEffectsLocal instead merges the chests
 * and resources of every queued bundle into one, empties the queue and plays the flow effects
 * through SpawnEffectsWithDelay before transitioning out.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Fentetix;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

public class PFRedeemPopup : UIScreenManager.UIScreen
{
    public UIPFRedeemItem[] items;
    public TransitionHelper transitionHelper;
    public Localize titleLoc;
    public Localize descLoc;
    public GameObject containerCountRoot;
    public TextMeshProUGUI containerCountText;
    public CanvasGroup layoutFadeGroup;
    public CanvasGroup buttonCanvasGroup;
    public RectTransform flowEffectRoot;

    /// <summary>
    /// The bundle on screen. It is set only in the fade-out callback, so it lags the queue head by
    /// 0.2 s after each ShowNextGroup.
    /// </summary>
    private PFInventoryHandler.InventoryBundle m_currBundle;

    public override void Show()
    {
        base.Show();
        layoutFadeGroup.alpha = 0f;
        ShowNextGroup();
    }

    public void UpdateView()
    {
        if (m_currBundle != null)
        {
            titleLoc.SetTerm("POPUPS/" + m_currBundle.localizationKey + "_TITLE");
            descLoc.SetTerm("POPUPS/" + m_currBundle.localizationKey + "_DESC");
            // The counter shows how many bundles are still queued, the current one included, and
            // is hidden when only one remains.
            containerCountRoot.SetActive(SaveData.Instance.RedemptionBundles.Count > 1);
            containerCountText.text = SaveData.Instance.RedemptionBundles.Count.ToString();
            // Next free slot. Resources with a positive amount fill slots first, then chests, and
            // every slot left over is hidden. Example: two resources and one chest with four slots
            // fill slots 0 to 2 and hide slot 3. The slot array must be at least as long as the
            // number of positive entries.
            int num = 0;
            foreach (ResourceType key in m_currBundle.resources.Keys)
            {
                if (m_currBundle.resources[key] > 0)
                {
                    items[num].SetResource(key, m_currBundle.resources[key]);
                    num++;
                }
            }

            foreach (ChestSize key2 in m_currBundle.chests.Keys)
            {
                if (m_currBundle.chests[key2] > 0)
                {
                    items[num].SetChest(key2, m_currBundle.chests[key2]);
                    num++;
                }
            }

            for (int i = num; i < items.Length; i++)
            {
                items[i].SetHidden();
            }
        }
    }

    public void OnCollectButton()
    {
        // Only the shown bundle, still first in the queue, is collected: a tap while the next one
        // fades in, or after the last one, does nothing.
        if (SaveData.Instance.RedemptionBundles.Count == 0 || SaveData.Instance.RedemptionBundles[0] != m_currBundle)
        {
            return;
        }
        // It is removed before granting, and granting uses m_currBundle, so the reference stays
        // valid.
        SaveData.Instance.RedemptionBundles.RemoveAt(0);

        // Granting does not skip zero amounts the way the display does: every entry goes to Earn,
        // tagged with the bundle's item id.
        foreach (KeyValuePair<ResourceType, ObscuredTypes.ObscuredInt> resource in m_currBundle.resources)
        {
            CurrencyManager.Earn(resource.Key, resource.Value, "PFRedemption-" + m_currBundle.itemId);
        }

        foreach (KeyValuePair<ChestSize, ObscuredTypes.ObscuredInt> chest in m_currBundle.chests)
        {
            ObscuredTypes.ObscuredInt value = 0;
            // Adds to any count already saved for this chest size; writing through the indexer
            // creates the entry when it was absent.
            SaveData.Instance.FreeChests.TryGetValue(chest.Key, out value);
            value += chest.Value;
            SaveData.Instance.FreeChests[chest.Key] = value;
        }

        foreach (KeyValuePair<string, ObscuredTypes.ObscuredInt> storeItem in m_currBundle.storeItems)
        {
            ObscuredTypes.ObscuredInt value = 0;
            SaveData.Instance.FreeStoreItems.TryGetValue(storeItem.Key, out value);
            SaveData.Instance.FreeStoreItems[storeItem.Key] = value + storeItem.Value;
        }
        if (SaveData.Instance.RedemptionBundles.Count > 0)
        {
            ShowNextGroup();
        }
        else
        {
            transitionHelper.TransitionOut();
        }
    }

    public void OnCollectAllButton()
    {
        // Only disables the buttons; nothing is granted or removed here.
        buttonCanvasGroup.interactable = false;
    }

    private void SpawnFlowEffects()
    {
        if (m_currBundle != null)
        {
            // Every slot is asked to spawn particles, hidden ones included.
            for (int i = 0; i < items.Length; i++)
            {
                items[i].SpawnFlowParticles();
            }
        }
    }

    private void SpawnFlowEffectsLocal()
    {
        PFInventoryHandler.InventoryBundle inventoryBundle = new PFInventoryHandler.InventoryBundle();
        // Example: bundles {A: 2} and {A: 3, Small chest: 1} merge to {A: 5, Small chest: 1}. The
        // queue ends up empty, so none of these bundles can be collected afterwards.
        while (SaveData.Instance.RedemptionBundles.Count > 0)
        {
            PFInventoryHandler.InventoryBundle inventoryBundle2 = SaveData.Instance.RedemptionBundles[0];
            foreach (KeyValuePair<ChestSize, ObscuredTypes.ObscuredInt> chest in inventoryBundle2.chests)
            {
                ObscuredTypes.ObscuredInt value = 0;
                inventoryBundle.chests.TryGetValue(chest.Key, out value);
                inventoryBundle.chests[chest.Key] = value + chest.Value;
            }

            foreach (KeyValuePair<ResourceType, ObscuredTypes.ObscuredInt> resource in inventoryBundle2.resources)
            {
                ObscuredTypes.ObscuredInt value2 = 0;
                inventoryBundle.resources.TryGetValue(resource.Key, out value2);
                inventoryBundle.resources[resource.Key] = value2 + resource.Value;
            }

            SaveData.Instance.RedemptionBundles.RemoveAt(0);
        }
        // The merged bundle is a new object, so the effects still have their data after the queue
        // is emptied.
        StartCoroutine(SpawnEffectsWithDelay(inventoryBundle));
    }

    private IEnumerator SpawnEffectsWithDelay(PFInventoryHandler.InventoryBundle bundle)
    {
        foreach (KeyValuePair<ResourceType, ObscuredTypes.ObscuredInt> resourceEntry in bundle.resources)
        {
            // All resource flows spawn at once; only the chest loop waits 0.2 s per entry.
            Sprite sprite = ScriptableSingleton<UICommonSprites>.Instance[resourceEntry.Key];
            FlowParticleManager.SpawnFlowParticleSequence(flowEffectRoot, MainGUI.instance.GetEndFlowPointForResourceType(resourceEntry.Key), sprite);
        }
        foreach (KeyValuePair<ChestSize, ObscuredTypes.ObscuredInt> kvp in bundle.chests)
        {
            // The wait also runs for ChestSize.None entries, which spawn no particle.
            if (kvp.Key != ChestSize.None)
            {
                Sprite chestSprite = ScriptableSingleton<UICommonSprites>.Instance[kvp.Key];
                FlowParticleManager.SpawnFlowParticle(flowEffectRoot, MainGUI.instance.giftFlowTransform, chestSprite, new FlowParticleOptions
                {
                    size = 100f
                });
            }
            yield return new WaitForSeconds(0.2f);
        }
        // Runs after the last chest wait, even for an empty bundle.
        transitionHelper.TransitionOut();
    }

    private void ShowNextGroup()
    {
        if (SaveData.Instance.RedemptionBundles.Count > 0)
        {
            // Killing by id stops a pending fade from an earlier call, so only the latest fade-out
            // callback picks the bundle.
            DOTween.Kill("PFRedeemLayout");
            layoutFadeGroup.DOFade(0f, 0.2f).SetEase(Ease.OutQuad).OnComplete(delegate
            {
                // Read when the fade ends, not when ShowNextGroup was called, so it takes whatever
                // heads the queue at that moment.
                m_currBundle = SaveData.Instance.RedemptionBundles[0];
                UpdateView();
                layoutFadeGroup.DOFade(1f, 0.2f).SetEase(Ease.OutQuad).SetId("PFRedeemLayout");
            })
                .SetId("PFRedeemLayout");
        }
    }
}
