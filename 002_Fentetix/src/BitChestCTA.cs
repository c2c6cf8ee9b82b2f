/*
 * Bounces a call-to-action animation when a Bit chest can be started. One second after Start and
 * every five seconds after, it checks for a free delivery slot and enough moonbits for the chest's
 * cost. Update replays the animation when a play ends while LoopCount is above zero, so
 * StartAnimation's LoopCount of 1 gives two bounces.
 */
using Fentetix;
using UnityEngine;
using UnityEngine.UI;

public class BitChestCTA : MonoBehaviour
{
    public Animation BounceAnimation;
    public int LoopCount;
    
    private bool aniPlaying;
    
    void Start()
    {
        InvokeRepeating("CheckForCTA", 1, 5);
    }

    void CheckForCTA()
    {
        ChestData bitData = ChestDefinitions.GetChest(ChestSize.Bit);

        if (bitData != null)
        {
            if (DeliveryController.HasAvailableSlot() && (int) SaveData.Instance[ResourceType.moonbit] >= bitData.costCount)
            {
                StartAnimation();
            }     
        }
    }

    public void StartAnimation()
    {
        LoopCount = 1;
        BounceAnimation.Play();
    }

    private void Update()
    {
        if (aniPlaying == false && BounceAnimation.isPlaying)
        {
            aniPlaying = true;
        }
        else if(aniPlaying == true && BounceAnimation.isPlaying != true)
        {
            aniPlaying = false;
            if (LoopCount > 0)
            {
                LoopCount--;
                BounceAnimation.Play();
            }
        }    
    }
}
