/*
 * Computes and grants moonbit rewards. Bit boost rewards follow a formula based on tier and level.
 * Plain bit awards are credited when a particle flow from the upgrade popup reaches the moonbit
 * icon.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class BitBoostController : BaseController
{
    public static void AwardBitBoost(int _boostLevel, int _tier)
    {     
        CurrencyManager.Earn(
            ResourceType.moonbit, 
            NextBitBoostReward(_boostLevel, _tier),
            nameof(BitBoostController));
    }

    /// <summary>
    /// Example with seed 10, multiply 2 and additional 3: tier 3 at level 4 gives a scalar of
    /// max(4, 1) = 4 and a reward of floor(40 + 9) = 49. At tier 1 the scalar of 0 is clamped to 1.
    /// </summary>
    public static int NextBitBoostReward(int _boostLevel, int _tier)
    {
        float tierScalar = Mathf.Max(
            GameBalance.Instance.bit_boost_scalar_multiply * (_tier -1), 1);

        return Mathf.FloorToInt(
            GameBalance.Instance.bit_boost_seed * tierScalar 
            + (_boostLevel -1) * GameBalance.Instance.bit_boost_scalar_additional);
    }

    public static void AwardBits(int _count)
    {
        if (_count <= 0) {
            return;
        }

        var popup = UIScreenManager.Instance.GetScreenComponent<UpgradePopup>();
        // Currency is earned only in the flow's OnComplete, so nothing is credited when no
        // UpgradePopup is present.
        if (null != popup) {
            FlowParticleManager.SpawnFlowParticleSequence(popup.bitIconLocation,
                MainGUI.instance.moonBitTransform,
                UICommonSprites.Instance[ResourceType.moonbit],
                new FlowParticleOptions {
                    overrideSortOrder = false,
                    OnComplete = () => {
                        CurrencyManager.Earn(ResourceType.moonbit, _count, nameof(BitBoostController));
                    }
                });
        }
    }
}
