/*
 * Drives a call-to-action icon's grow-in, shrink-out, bounce and swivel animations. It remembers
 * the requested state in currentState, so disabling the GameObject stops everything and
 * re-enabling it replays that state through SetState. The bounce and swivel variants build on
 * Enable and queue their clip after the grow-in.
 */
using UnityEngine;
using UnityEngine.UI;

public class CTAIcon : MonoBehaviour
{
    public Image     Icon;
    public Animation Animation;
    
    private CTAState currentState;

    /// <summary>
    /// Editor reset hook: fills any missing references from components on the same GameObject.
    /// </summary>
    private void Reset()
    {
        if (Icon == null)
        {
            Icon = GetComponent<Image>();
        }

        if (Animation == null)
        {
            Animation = GetComponent<Animation>();
        }
    }
    
    private void Awake()
    {
        Icon.enabled = false;
        currentState = CTAState.Disabled;
    }

    private void OnEnable()
    {
        // Turns the Animation component back on after OnDisable switched it off, then replays the
        // remembered state.
        Animation.enabled = true;
        SetState(currentState);
    }

    private void OnDisable()
    {
        Animation.Stop();
        Animation.enabled = false;
        Icon.enabled      = false;
    }

    public void Enable()
    {
        // An icon whose image is already showing skips the grow-in and leaves currentState
        // unchanged.
        if (Icon.enabled)
        {
            return;
        }
        
        Animation.Play("CTAIcon_growIn", PlayMode.StopAll);
        
        currentState = CTAState.Enabled;
    }

    public void EnableWithBounce()
    {
        // Trace for a hidden icon: Enable plays the grow-in and sets Enabled, then the bounce is
        // queued to play after it. A second call finds EnabledWithBounce and returns.
        Enable();
        
        if (currentState == CTAState.EnabledWithBounce)
        {
            return;
        }
        
        Animation.PlayQueued("CTAIcon_bounce");
        currentState = CTAState.EnabledWithBounce;
    }
    
    public void EnableWithSwivel()
    {
        Enable();
        
        if (currentState == CTAState.EnabledWithSwivel)
        {
            return;
        }
        
        Animation.PlayQueued("CTAIcon_swivel");
        currentState = CTAState.EnabledWithSwivel;
    }

    public void Disable()
    {
        // A visible icon shrinks out, while a hidden one just has any running clip stopped.
        if (Icon.enabled)
        {
            Animation.Play("CTAIcon_shrinkOut", PlayMode.StopAll);
        }
        else
        {
            Animation.Stop();
        }

        currentState = CTAState.Disabled;
    }

    public void SetState(CTAState newState)
    {
        switch (newState)
        {
            case CTAState.Enabled:
                Enable();
                break;
            case CTAState.EnabledWithBounce:
                EnableWithBounce();
                break;
            case CTAState.EnabledWithSwivel:
                EnableWithSwivel();
                break;
            case CTAState.Disabled:
                Disable();
                break;
            // Any unrecognised state falls back to hiding the icon.
            default:
                Disable();
                break;
        }
    }
}
