// Stand-in for Unity's UnityEngine.UI controls (no Unity here): Selectable, Button, Toggle/ToggleGroup, Slider, Scrollbar,
// ScrollRect and InputField keep their values and raise their events as the real controls do; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // Interactable unless switched off here or by a CanvasGroup above it.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            foreach (var group in GetComponentsInParent<CanvasGroup>(true))
            {
                if (group.enabled && !group.interactable) return false;
                if (group.ignoreParentGroups) break;
            }
            return true;
        }

        internal bool Clickable(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return false;
            return IsActive() && IsInteractable();
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable(eventData)) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.Unregister(this);
                m_Group = value;
                if (value != null)
                {
                    value.Register(this);
                    if (m_IsOn && IsActive()) value.NotifyToggleOn(this, true);
                }
            }
        }

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                m_Group.Register(this);
                // A group that forbids "none on" keeps its last toggle on.
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable(eventData)) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        internal void Register(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        internal void Unregister(Toggle toggle) { m_Toggles.Remove(toggle); }

        IEnumerable<Toggle> Members()
        {
            foreach (var t in m_Toggles.ToArray())
                if (t != null && t.group == this && t.IsActive()) yield return t;
        }

        internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (var t in Members())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
        }

        public bool AnyTogglesOn()
        {
            foreach (var t in Members()) if (t.isOn) return true;
            return false;
        }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (var t in Members())
            {
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
            m_AllowSwitchOff = old;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
        public virtual float value { get { return m_Value; } set { Set(value, true); } }

        void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, 0f, 1f);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] Vector2 m_Normalized = new Vector2(0f, 1f);
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        // The content's scroll position, 0..1 on each axis (1 = top for the vertical axis).
        public Vector2 normalizedPosition
        {
            get { return m_Normalized; }
            // Unity derives this from the content's place in the viewport, moves the content when
            // it is set and raises onValueChanged from LateUpdate; here the value is only stored,
            // the content stays put and the event fires at once.
            set
            {
                var v = new Vector2(Mathf.Clamp(value.x, 0f, 1f), Mathf.Clamp(value.y, 0f, 1f));
                if (v.x == m_Normalized.x && v.y == m_Normalized.y) return;
                m_Normalized = v;
                onValueChanged.Invoke(v);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_Normalized.x; }
            set { normalizedPosition = new Vector2(value, m_Normalized.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_Normalized.y; }
            set { normalizedPosition = new Vector2(m_Normalized.x, value); }
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] int m_CharacterLimit;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnValidateInput onValidateInput { get; set; }

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = InputTyping.Limit(value, m_CharacterLimit);
                if (v == m_Text) return;
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }

        // Stand-in only: what a user typing `typed` and leaving the field does.
        public void TypeText(string typed)
        {
            // The typed string replaces the current text instead of being inserted at a caret, and
            // onEndEdit fires even when the text does not change.
            text = InputTyping.Type(typed, onValidateInput == null ? null : new Func<string, int, char, char>(onValidateInput), m_CharacterLimit);
            onEndEdit.Invoke(m_Text);
        }
    }

    // Shared by InputField and TMP_InputField: feeds typed characters through the field's validator and limit.
    internal static class InputTyping
    {
        internal static string Limit(string value, int limit)
        {
            value = value ?? "";
            return limit > 0 && value.Length > limit ? value.Substring(0, limit) : value;
        }

        internal static string Type(string typed, Func<string, int, char, char> validate, int limit)
        {
            var sb = new System.Text.StringBuilder();
            foreach (char c in typed ?? "")
            {
                if (limit > 0 && sb.Length >= limit) break;
                char accepted = validate != null ? validate(sb.ToString(), sb.Length, c) : c;
                if (accepted != '\0') sb.Append(accepted);
            }
            return sb.ToString();
        }
    }
}
