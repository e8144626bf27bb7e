// Stand-in for TMPro (TextMesh Pro): the input field keeps its text and raises its events.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    [UnityEngine.RequireComponent(typeof(UnityEngine.RectTransform))]
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [UnityEngine.SerializeField] protected string m_Text = string.Empty;
        [UnityEngine.SerializeField] protected TMP_Text m_TextComponent;

        [UnityEngine.SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        /// <summary>
        /// Never invoked in this stub, unlike TextMesh Pro, which raises onEndEdit and onSubmit
        /// when editing ends or the text is submitted.
        /// </summary>
        [UnityEngine.SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [UnityEngine.SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public SubmitEvent onSubmit
        {
            get { return m_OnSubmit; }
            set { m_OnSubmit = value; }
        }

        public TMP_Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        /// <summary>
        /// Unlike TextMesh Pro, no character limit or character validation is applied to the new
        /// text here.
        /// </summary>
        protected virtual void SetText(string value, bool sendCallback = true)
        {
            string newText = value ?? string.Empty;
            if (m_Text == newText)
            {
                return;
            }
            m_Text = newText;
            if (m_TextComponent != null)
            {
                m_TextComponent.text = newText;
            }
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newText);
            }
        }
    }
}
