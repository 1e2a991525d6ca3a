// Stand-in for TextMesh Pro (no Unity here): text components and the input field keep their text and raise their events.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }

        public float alpha
        {
            get { return color.a; }
            set { Color c = color; c.a = value; color = c; }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public enum ContentType { Standard = 0, Password = 7 }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] int m_CharacterLimit;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnValidateInput onValidateInput { get; set; }

        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
        public int stringPosition { get; set; }

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = InputTyping.Limit(value, m_CharacterLimit);
                if (v == m_Text) return;
                m_Text = v;
                stringPosition = Math.Min(stringPosition, v.Length);
                onValueChanged.Invoke(v);
            }
        }

        // There is no keyboard focus here, so leaving the field changes nothing.
        public void DeactivateInputField(bool clearSelection = false) { }

        // Stand-in only: what a user typing `typed` into the emptied field and leaving it does.
        public void TypeText(string typed)
        {
            text = InputTyping.Type(typed, onValidateInput == null ? null : new Func<string, int, char, char>(onValidateInput), m_CharacterLimit);
            stringPosition = m_Text.Length;
            onEndEdit.Invoke(m_Text);
        }
    }
}
