/*
 * Turns a UI section on and off by toggling its Canvas and GraphicRaycaster rather than its
 * GameObject. It fires inspector events on activation, deactivation and first activation.
 * SetActiveState is the single path that changes state; it ignores requests for the current state
 * and can pass the new state down to nested subcanvases.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas), typeof(GraphicRaycaster))]
public class UISubcanvas : MonoBehaviour
{
    public Canvas                     canvas;
    public GraphicRaycaster           raycaster;

    public EventTrigger.TriggerEvent  OnActivate;
    public EventTrigger.TriggerEvent  OnDeactivate;
    public EventTrigger.TriggerEvent  OnFirstActivation;

    public bool                       SetActivateOnEnable    = false;
    public bool                       SetActivateOnDisable   = true;

    public bool                       cascadeActivateToChildren;
    public bool                       cascadeDeactivateToChildren;

    public SubcanvasState             state                  { get { return m_state; } }
    public bool                       isActivated            { get { return m_state == SubcanvasState.Activated; } }

    /// <summary>
    /// Starting Uninitialized means the first SetActiveState call, even with false, always runs and
    /// sets the canvas flags explicitly.
    /// </summary>
    SubcanvasState                    m_state                = SubcanvasState.Uninitialized;
    bool                              m_firstActivate        = false;

#region System
    private void Awake()
    {
        if (null == canvas)
        {
            canvas = GetComponent<Canvas>();
        }

        if(null == raycaster)
        {
            raycaster = GetComponent<GraphicRaycaster>();
        }
    }

    private void OnEnable()
    {
        if(SetActivateOnEnable)
        {
            SetActiveState(true);
        }
    }

    private void OnDisable()
    {
        // A subcanvas whose state was never set stays quiet when its GameObject is disabled.
        if (SetActivateOnDisable && m_state != global::UISubcanvas.SubcanvasState.Uninitialized)
        {
            SetActiveState(false);
        }
    }

    void OnDestroy()
    {
        // Gives listeners a final OnDeactivate during destruction without touching the canvas
        // flags or m_state.
        if (m_state == global::UISubcanvas.SubcanvasState.Activated)
        {
            Deactivate();
        }
    }
#endregion

    public void SetActiveState(bool p_active)
    {
        SubcanvasState state = p_active ? SubcanvasState.Activated : SubcanvasState.Deactivated;

        if (m_state == state)
        {
            return;
        }
        else
        {
            // The events fire before the canvas flags and m_state change, so listeners still see
            // the old state; for example, isActivated is false inside OnActivate.
            if (p_active)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }

            canvas.enabled = p_active;
            raycaster.enabled = p_active;

            m_state = state;
        }
    }

    protected virtual void Activate()
    {
        BaseEventData baseEvent     = new BaseEventData(EventSystem.current);
        baseEvent.selectedObject    = gameObject;

        OnActivate.Invoke(baseEvent);

        if(cascadeActivateToChildren)
        {
            CascadeStateToChildren(true);
        }

        // Runs once per component lifetime, after OnActivate and any cascade.
        if(m_firstActivate == false)
        {
            m_firstActivate = true;
            FirstActivate();
        }
    }

    protected virtual void Deactivate()
    {
        BaseEventData baseEvent     = new BaseEventData(EventSystem.current);
        baseEvent.selectedObject    = gameObject;

        OnDeactivate.Invoke(baseEvent);

        if (cascadeDeactivateToChildren)
        {
            CascadeStateToChildren(false);
        }
    }

    void CascadeStateToChildren(bool p_state)
    {
        // StartCoroutine runs the routine up to its first yield immediately, so children switch
        // within this call. Only the end-of-frame wait is deferred.
        StartCoroutine(SetChildrenToState(p_state));            
    }

    IEnumerator SetChildrenToState(bool p_state)
    {
        // The result includes this component and every nested level, hence the self check.
        // Components on inactive GameObjects are not found. A grandchild that its own parent also
        // cascades to hits the same-state early return the second time.
        global::UISubcanvas[] children = GetComponentsInChildren<global::UISubcanvas>();

        for (int i = 0; i < children.Length; i++)
        {
            if(children[i] != this && null != children[i])
            {
                children[i].SetActiveState(p_state);
            }
        }

        // just to make sure everbody is updated ;)
        yield return new WaitForEndOfFrame();
    }

    public enum SubcanvasState { Uninitialized, Activated, Deactivated, }

    protected virtual void FirstActivate()
    {
        BaseEventData baseEvent     = new BaseEventData(EventSystem.current);
        baseEvent.selectedObject    = gameObject;

        OnFirstActivation.Invoke(baseEvent);
    }
}
