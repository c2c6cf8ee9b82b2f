/*
 * Shows the moon-gem drip countdown on each game-logic tick. Once the saved drip seconds reach the
 * configured maximum, it switches to a ready label, a shine effect and the complete glow.
 * CollectMoonDrip pays out the drip, resets the counter, plays currency flow effects and refreshes
 * the view. One looping glow tween at a time pulses between the low and high colour of the current
 * state.
 */
using System;
using Fentetix;
using I2.Loc;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Coffee.UIExtensions;

public class UIMoonGemDripTimer : MonoBehaviour
{
    private const string READY_TERM = "COMMON/READY";
    
    public Localize loc;
    public TextMeshProUGUI timerText;
    public Image dripGlow;
    public UIShiny shiny;

    private bool glowTweenIsTimer;
    private Color glowTimerLow = "5ABAC5".HexToColor();
    private Color glowTimerHigh = "36EBFF".HexToColor();
    private Color glowCompleteLow = "8EB741".HexToColor();
    private Color glowCompleteHigh = "B5FF26".HexToColor();
    private Tweener glowTween;

    private void OnEnable()
    {
        TimerController.SubscribeToTimer("GameLogicTimerTicks", UpdateView);
    }
    
    private void OnDisable()
    {
        TimerController.UnsubscribeToTimer("GameLogicTimerTicks", UpdateView);
        // Dropping the tween makes the next UpdateView start a fresh glow for whatever state it
        // finds.
        if (glowTween != null)
        {
            glowTween.Kill();
            glowTween = null;
        }
    }
    
    public void CollectMoonDrip()
    {
        if (SaveData.Instance.MoonGemDripSeconds >= GameBalance.Instance.moon_gem_drip_timer_max)
        {
            CurrencyManager.Earn(ResourceType.moongem, GameBalance.Instance.moon_gem_per_drip, "MoonDrip");
        
            SaveData.Instance.MoonGemDripSeconds = 0;
            RecordsController.IncrementRecord(CoffeeRecord.MoonDripsCollected);
            // Gems fly to the main currency display when it is active, and otherwise to the
            // alternate target.
            var flowTo = MainGUI.instance.moonGemFlowTransform.gameObject.activeInHierarchy ? MainGUI.instance.moonGemFlowTransform : MainGUI.instance.dismissMoonGemFlowTransform;
            FlowParticleManager.SpawnFlowParticleSequence(transform as RectTransform, flowTo, ScriptableSingleton<UICommonSprites>.Instance[ResourceType.moongem], new FlowParticleOptions {size = 40, overrideSortOrder = false});
            AudioController.Play("moongem_drip_collect");
            FlowParticleManager.SpawnFlowParticleExplosion(transform as RectTransform, MainGUI.instance.noIdleMoonGemFlowTransform, ScriptableSingleton<UICommonSprites>.Instance.moonGemSprite);
            ResourceGainPopup.ShowResourceGain(GameBalance.Instance.moon_gem_per_drip, ResourceType.moongem, Rarity.common);
        
            UpdateView();
        }
    }

    private void UpdateView()
    {
        // The int cast drops any fractional seconds before comparing.
        var readyToHarvest = (int) SaveData.Instance.MoonGemDripSeconds >= GameBalance.Instance.moon_gem_drip_timer_max;

        if (readyToHarvest)
        {
            loc.enabled = true;
            loc.SetTerm(READY_TERM);
            timerText.color = glowCompleteHigh;
        } else {
            loc.enabled = false;
            var secondsRemaining = Math.Max(0, GameBalance.Instance.moon_gem_drip_timer_max - (int) SaveData.Instance.MoonGemDripSeconds);
            // The formatter is given size tags that shrink part of the time text to 70%.
            timerText.text = UIUtility.SecondsToTimeCharString(secondsRemaining, true, false, true, "<size=70%>", "</size>");
            timerText.color = Color.white;
        }

        //These are not going to change often, so only update if they change.
        if (shiny.enabled != readyToHarvest)
        {
            shiny.enabled = readyToHarvest;
            
        }

        // glowTweenIsTimer is true while the timer glow runs. With no tween, it is set equal to
        // readyToHarvest, the opposite of the running state, so one branch below always fires.
        // Ready gives true and starts the complete glow; not ready gives false and starts the
        // timer glow.
        if (glowTween == null)
        {
            glowTweenIsTimer = readyToHarvest;
        }
        
        if (readyToHarvest && glowTweenIsTimer)
        {
            if (glowTween != null)
            {
                glowTween.Kill();
            }
            dripGlow.color = glowCompleteLow;
            
            glowTween = dripGlow.DOColor(glowCompleteHigh, 0.5f).SetLoops(-1, LoopType.Yoyo);
            glowTweenIsTimer = false;
        } else if (!readyToHarvest && !glowTweenIsTimer)
        {
            if (glowTween != null)
            {
                glowTween.Kill();
            }
            dripGlow.color = glowTimerLow;
            
            glowTween = dripGlow.DOColor(glowTimerHigh, 1f).SetLoops(-1, LoopType.Yoyo);
            glowTweenIsTimer = true;

        }
    }
}
