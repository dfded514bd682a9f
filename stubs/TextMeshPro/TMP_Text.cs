/*
 * Stand-in for TextMesh Pro (TMPro): TMP_Text and its UI (TextMeshProUGUI) and world-space
 * (TextMeshPro) forms, the input field and its caret. They keep the text and its settings and
 * draw nothing. SetText(format, number) writes the number into each {0} of the format: {0} as
 * the number's shortest form, {0:N} with N decimals.
 * A focused input field (after ActivateInputField, while it stays selected) takes what is typed
 * from Input.inputString each frame; a backspace removes the last character.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [SerializeField] private string textValue = "";
        [SerializeField] private int maxVisibleCharactersValue = 99999;

        public string text
        {
            get { return textValue; }
            set { textValue = value ?? ""; }
        }

        public int maxVisibleCharacters
        {
            get { return maxVisibleCharactersValue; }
            set { maxVisibleCharactersValue = value; }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public void SetText(string sourceText, float arg0)
        {
            text = FormatNumber(sourceText ?? "", arg0);
        }

        private static string FormatNumber(string format, float number)
        {
            var sb = new StringBuilder();
            int i = 0;
            while (i < format.Length)
            {
                int close = format.IndexOf('}', i);
                if (format[i] == '{' && close > i && format.Substring(i + 1, 1) == "0"
                    && (close == i + 2 || format[i + 2] == ':'))
                {
                    int decimals;
                    string spec = close == i + 2 ? "" : format.Substring(i + 3, close - i - 3);
                    if (int.TryParse(spec, out decimals))
                        sb.Append(number.ToString("F" + decimals, CultureInfo.InvariantCulture));
                    else
                        sb.Append(number.ToString(CultureInfo.InvariantCulture));
                    i = close + 1;
                }
                else
                {
                    sb.Append(format[i]);
                    i++;
                }
            }
            return sb.ToString();
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_SelectionCaret : Graphic
    {
    }

    public class TMP_InputField : Selectable
    {
        [SerializeField] private string textValue = "";
        [NonSerialized] private bool focused;

        public string text
        {
            get { return textValue; }
            set { textValue = value ?? ""; }
        }

        public void ActivateInputField()
        {
            Select();
            focused = true;
        }

        private void Update()
        {
            EventSystem system = EventSystem.current;
            if (!focused || !interactable || system == null || system.currentSelectedGameObject != gameObject)
            {
                focused = false;
                return;
            }
            foreach (char c in Input.inputString)
            {
                if (c == '\b')
                {
                    if (textValue.Length > 0)
                        textValue = textValue.Substring(0, textValue.Length - 1);
                }
                else if (c != '\n' && c != '\r')
                    textValue += c;
            }
        }

        private void OnDisable()
        {
            focused = false;
        }
    }
}
