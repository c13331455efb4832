// Stand-in for Unity UI's controls (the com.unity.ugui package): Selectable, Button, Toggle,
// ToggleGroup and InputField (its text, and onEndEdit when the user ends an edit). A Button calls its onClick listeners when clicked while interactable;
// a Toggle flips on a click and tells its listeners; a ToggleGroup keeps exactly one of its toggles
// on, the last one turned on. Pressed and highlighted looks are not drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        internal bool Usable { get { return isActiveAndEnabled && m_Interactable; } }

        // Being a down/up handler makes the control the object a press goes to; in the product they
        // only change its look.
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData) { }
        void IPointerUpHandler.OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [NonSerialized] readonly UnityEvent m_OnClick = new UnityEvent();
        public UnityEvent onClick { get { return m_OnClick; } }

        public void OnPointerClick(PointerEventData eventData) { if (Usable) m_OnClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        [NonSerialized] readonly UnityEvent<bool> m_OnValueChanged = new UnityEvent<bool>();

        public UnityEvent<bool> onValueChanged { get { return m_OnValueChanged; } }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                bool inGroup = m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled;
                if (!value && inGroup && !m_Group.CanSwitchOff(this)) return;
                m_IsOn = value;
                if (value && inGroup) m_Group.SwitchOthersOff(this);
                m_OnValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.Unregister(this);
                m_Group = value;
                if (value == null || !isActiveAndEnabled) return;
                value.RegisterToggle(this);
                if (m_IsOn && value.isActiveAndEnabled) value.SwitchOthersOff(this);
            }
        }

        void OnEnable() { if (m_Group != null) m_Group.RegisterToggle(this); }
        void OnDisable() { if (m_Group != null) m_Group.Unregister(this); }

        public void OnPointerClick(PointerEventData eventData) { if (Usable) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        [NonSerialized] readonly List<Toggle> toggles = new List<Toggle>();

        public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        internal void Unregister(Toggle toggle) { toggles.Remove(toggle); }

        internal bool CanSwitchOff(Toggle toggle) { return toggles.Exists(t => t != toggle && t.isOn); }
        internal void SwitchOthersOff(Toggle toggle)
        {
            foreach (Toggle t in toggles.ToArray()) if (t != toggle) t.isOn = false;
        }

        // At start one toggle is on; if several are, the first stays.
        void Start()
        {
            Toggle on = toggles.Find(t => t.isOn);
            if (on == null && toggles.Count > 0) toggles[0].isOn = true;
            else if (on != null) SwitchOthersOff(on);
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        [NonSerialized] readonly SubmitEvent m_OnEndEdit = new SubmitEvent();
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        /// <summary>Called with the text when the user ends an edit (the host's `type`).</summary>
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }

        public class SubmitEvent : UnityEvent<string> { }
    }
}
