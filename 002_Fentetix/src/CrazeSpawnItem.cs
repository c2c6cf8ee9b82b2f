/*
 * A collectible UI item that carries a reward roll and a hit counter. Start rolls QuantityToAward
 * once. Each TryToGetItem call either grants the item or spends a hit and fires an event.
 * FadeImageOut uses DOTween to fade the content image to transparent over one second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;



public class CrazeSpawnItem : MonoBehaviour
{
    public UnityEvent OnBreakFree;
    public UnityEvent OnTakeHit;
    public int HitsRequired;
    public bool hasBeenCaught;
    public CrazeItemType crazeItemType;
    public Image ShadowImage;
    public Image ContentImage;
    public ResourceType ResourceToAward;
    public Rarity RarityOfAward;
    public int QuantityMin;
    public int QuantityMax;

    [System.NonSerialized]
    public int QuantityToAward;
    void Start()
    {
        RollQuantity();
    }

    /// <summary>
    /// Integer Random.Range excludes the maximum, so when the bounds differ the roll runs from
    /// QuantityMin to QuantityMax - 1.
    /// </summary>
    void RollQuantity()
    {
        if (QuantityMin == QuantityMax) {
            QuantityToAward = QuantityMin;
        } else {
            QuantityToAward = UnityEngine.Random.Range(QuantityMin, QuantityMax);
        }
    }

    public void SetShadow(bool enabled)
    {
        ShadowImage.enabled = enabled;
    }

    public void FadeImageOut()
    {
        ContentImage.DOFade(0.0f, 1.0f);
    }

    /// <summary>
    /// Starting from 3, the first call drops to 2 and fires OnTakeHit, the second drops to 1 and
    /// fires OnBreakFree, and the third returns true. A successful call does not change
    /// HitsRequired.
    /// </summary>
    public bool TryToGetItem()
    {
        if( HitsRequired <= 1 )
        {
            return true;
        }
        else if( HitsRequired > 2 )
        {
            HitsRequired--;
            OnTakeHit.Invoke();
            return false;
        }
        else
        {
            HitsRequired--;
            OnBreakFree.Invoke();
            return false;
        }
    }

    public enum CrazeItemType
    {
        SingleMoonGem,
        SingleMoonBit,
        SingleGoldMoonToken,
        SmallChestGround,
        SmallMoonBitChest,
        JarMoonGems
    }
}
