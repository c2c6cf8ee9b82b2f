/*
 * One slot in a redemption list, shown as a resource with a count, a chest with a count, or
 * hidden. Every setter first clears both stored kinds, so only the last one set is remembered.
 * SpawnFlowParticles then flies the matching icon to its GUI target: one particle for a chest, or
 * a sequence for a resource. A hidden slot spawns nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;

public class UIPFRedeemItem : MonoBehaviour
{
    public Image icon;
    public Localize itemLoc;
    public TextMeshProUGUI countText;
    public CanvasGroup fadeGroup;

    private ResourceType m_resource;
    private ChestSize m_chestSize;

    public void SetResource(ResourceType rt, int count)
    {
        ResetItem();

        fadeGroup.alpha = 1.0f;
        itemLoc.SetTerm("RESOURCES/" + rt);
        // Example: a count of 3 shows "x3".
        countText.text = "x" + count;
        icon.sprite = UICommonSprites.Instance[rt];
        m_resource = rt;
    }

    public void SetChest(ChestSize size, int count)
    {
        ResetItem();

        fadeGroup.alpha = 1.0f;
        // The term uses the chest size name in upper case.
        itemLoc.SetTerm("CHEST/" + size.ToString().ToUpper());
        countText.text = "x" + count;
        icon.sprite = UICommonSprites.Instance[size];
        m_chestSize = size;
    }

    public void SetHidden()
    {
        ResetItem();
        fadeGroup.alpha = 0.0f;
    }

    public void SpawnFlowParticles()
    {
        if (m_chestSize != ChestSize.None) {
            var chestIcon = UICommonSprites.Instance[m_chestSize];
            FlowParticleManager.SpawnFlowParticle(icon.rectTransform, MainGUI.instance.giftFlowTransform, chestIcon,
                    new FlowParticleOptions() {
                        size = 100.0f
                    },
                    null);
        }

        if (m_resource != ResourceType.none) {
            var crystalIcon = UICommonSprites.Instance[m_resource];
            FlowParticleManager.SpawnFlowParticleSequence(icon.rectTransform, MainGUI.instance.GetEndFlowPointForResourceType(m_resource), crystalIcon);
        }
    }

    /// <summary>
    /// Marks the slot as empty, so SpawnFlowParticles finds neither kind set.
    /// </summary>
    void ResetItem()
    {
        m_resource = ResourceType.none;
        m_chestSize = ChestSize.None;
    }
}
