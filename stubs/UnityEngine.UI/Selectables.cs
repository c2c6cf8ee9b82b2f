// Stand-in for UnityEngine.UI Selectable, Button and Slider: hold their state and events; a pointer click raises a
// Button's onClick when it is active and interactable.
using Newtonsoft.Json;
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField, JsonProperty("interactable")] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField, JsonProperty("onClick")] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable)
                m_OnClick.Invoke();
        }
    }

    // A 0..1 value; setting a new one raises onValueChanged.
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField, JsonProperty("value")] float m_Value;
        [SerializeField, JsonProperty("onValueChanged")] SliderEvent m_OnValueChanged = new SliderEvent();

        // Filled from the scene data's persistent calls.
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_Value == v)
                    return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }
}
