// Stand-in for Unity's UI controls (UnityEngine.UI): Selectable, Button, Toggle, ToggleGroup and Slider.
// A click reaches Button and Toggle as IPointerClickHandler (the text player delivers it).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>Interactable, and no CanvasGroup above says otherwise.</summary>
        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allows(transform, g => g.interactable); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Fires for any pointer button in this stub; Unity's Button reacts only to the left
            // button.
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        /// <summary>Fires onValueChanged on a change. In a group one toggle stays on unless allowSwitchOff.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.ActiveToggles().Any(t => t != this)) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.toggles.Remove(this);
                m_Group = value;
                if (value != null && IsActive()) value.Register(this);
            }
        }

        private void OnEnable() { if (m_Group != null) m_Group.Register(this); }
        private void OnDisable() { if (m_Group != null) m_Group.toggles.Remove(this); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // As with Button, any pointer button flips the toggle here; Unity's Toggle takes only
            // the left one.
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t.isOn).ToList(); }

        /// <summary>Switches the group's other toggles off.</summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            // No check that the toggle belongs to this group here; Unity's ToggleGroup throws
            // ArgumentException for one that doesn't.
            foreach (Toggle t in toggles.ToList())
                if (t != toggle) t.isOn = false;
        }

        internal void Register(Toggle toggle)
        {
            if (!toggles.Contains(toggle)) toggles.Add(toggle);
            if (toggle.isOn) NotifyToggleOn(toggle);
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }

        /// <summary>Clamped to 0..maxValue; fires onValueChanged on a change.</summary>
        public float value { get { return m_Value; } set { Set(value); } }

        private void Set(float v)
        {
            // The floor is fixed at 0 in this stub; Unity's Slider clamps to minValue..maxValue
            // and rounds when wholeNumbers is set.
            v = Mathf.Clamp(v, 0f, m_MaxValue);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }
}
