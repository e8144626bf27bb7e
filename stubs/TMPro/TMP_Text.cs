// Stand-in for TMPro (TextMesh Pro): the text components keep their text and style; links in the text are parsed into textInfo, and the characters laid out in the rect.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0x0,
        Bold = 0x1,
        Italic = 0x2,
        Underline = 0x4,
        LowerCase = 0x8,
        UpperCase = 0x10,
        SmallCaps = 0x20,
        Strikethrough = 0x40,
        Superscript = 0x80,
        Subscript = 0x100,
        Highlight = 0x200
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [UnityEngine.SerializeField] protected string m_text = string.Empty;
        [UnityEngine.SerializeField] protected float m_fontSize = 36f;
        [UnityEngine.SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;

        private TMP_TextInfo m_textInfo;
        private string m_textInfoSource;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public FontStyles fontStyle
        {
            get { return m_fontStyle; }
            set { m_fontStyle = value; }
        }

        // Brought up to date with the text when read.
        public TMP_TextInfo textInfo
        {
            get
            {
                // Unlike TextMesh Pro, which refreshes textInfo only on a mesh update, reading it
                // here reparses whenever m_text is a different string object.
                if (m_textInfo == null || !ReferenceEquals(m_textInfoSource, m_text))
                {
                    ForceMeshUpdate();
                }
                return m_textInfo;
            }
        }

        public void ForceMeshUpdate()
        {
            m_textInfoSource = m_text;
            m_textInfo = TMP_TextInfo.Parse(this, m_text);
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int linkCount;
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];

        private static readonly Regex s_Tag = new Regex("<(/?)([a-zA-Z]+)(?:=(\"[^\"]*\"|[^>]*))?>");

        // Finds the <link="id">text</link> spans; character indices count the text without its tags, as TextMesh Pro does.
        internal static TMP_TextInfo Parse(TMP_Text component, string source)
        {
            TMP_TextInfo info = new TMP_TextInfo();
            info.textComponent = component;
            if (string.IsNullOrEmpty(source))
            {
                return info;
            }
            List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
            System.Text.StringBuilder visible = new System.Text.StringBuilder();
            int openLink = -1;
            int position = 0;
            // Any <name> or <name=value> tag is left out of the counted text, even a name TextMesh
            // Pro does not know and would show as written.
            foreach (Match match in s_Tag.Matches(source))
            {
                visible.Append(source, position, match.Index - position);
                position = match.Index + match.Length;
                if (!string.Equals(match.Groups[2].Value, "link", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (openLink >= 0)
                {
                    links[openLink] = links[openLink].Closed(visible.ToString());
                    openLink = -1;
                }
                if (match.Groups[1].Value.Length == 0)
                {
                    string id = match.Groups[3].Value.Trim('"');
                    links.Add(new TMP_LinkInfo(component, id, visible.Length));
                    openLink = links.Count - 1;
                }
            }
            visible.Append(source, position, source.Length - position);
            if (openLink >= 0)
            {
                links[openLink] = links[openLink].Closed(visible.ToString());
            }
            info.characterCount = visible.Length;
            info.characterInfo = TMP_CharacterInfo.Layout(component, visible.ToString());
            info.linkInfo = links.ToArray();
            info.linkCount = info.linkInfo.Length;
            return info;
        }
    }

    // Glyph quads in the text's local space: each character is half the font size wide and the font size high,
    // laid out from the top left of the rect and wrapped at its width (or at a new line).
    public struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public int lineNumber;
        public bool isVisible;
        public UnityEngine.Vector3 bottomLeft;
        public UnityEngine.Vector3 topLeft;
        public UnityEngine.Vector3 topRight;
        public UnityEngine.Vector3 bottomRight;

        internal static TMP_CharacterInfo[] Layout(TMP_Text component, string visible)
        {
            TMP_CharacterInfo[] result = new TMP_CharacterInfo[visible.Length];
            UnityEngine.RectTransform rectTransform = component == null ? null : component.rectTransform;
            UnityEngine.Rect rect = rectTransform == null ? new UnityEngine.Rect(0f, 0f, 0f, 0f) : rectTransform.rect;
            float size = component == null ? 36f : component.fontSize;
            float advance = size * 0.5f;
            float x = rect.xMin;
            float top = rect.yMax;
            int line = 0;
            for (int i = 0; i < visible.Length; i++)
            {
                char c = visible[i];
                // Breaks inside a word at whatever character would cross the rect's right edge,
                // whereas TextMesh Pro's word wrapping breaks between words.
                if (c != '\n' && rect.width > 0f && x > rect.xMin && x + advance > rect.xMax)
                {
                    line++;
                    x = rect.xMin;
                    top -= size;
                }
                TMP_CharacterInfo info = new TMP_CharacterInfo();
                info.character = c;
                info.index = i;
                info.lineNumber = line;
                info.isVisible = !char.IsWhiteSpace(c);
                float width = c == '\n' ? 0f : advance;
                info.bottomLeft = new UnityEngine.Vector3(x, top - size, 0f);
                info.topLeft = new UnityEngine.Vector3(x, top, 0f);
                info.topRight = new UnityEngine.Vector3(x + width, top, 0f);
                info.bottomRight = new UnityEngine.Vector3(x + width, top - size, 0f);
                result[i] = info;
                if (c == '\n')
                {
                    line++;
                    x = rect.xMin;
                    top -= size;
                }
                else
                {
                    x += advance;
                }
            }
            return result;
        }
    }

    public struct TMP_LinkInfo
    {
        public TMP_Text textComponent;
        public int hashCode;
        public int linkIdFirstCharacterIndex;
        public int linkIdLength;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;

        private string m_LinkId;
        private string m_LinkText;

        internal TMP_LinkInfo(TMP_Text component, string id, int firstCharacterIndex)
        {
            textComponent = component;
            // string.GetHashCode need not give the hash TextMesh Pro stores for the same link ID.
            hashCode = id.GetHashCode();
            // Fixed at 0 in this stub, whereas TextMesh Pro gives where the link ID starts in the
            // text.
            linkIdFirstCharacterIndex = 0;
            linkIdLength = id.Length;
            linkTextfirstCharacterIndex = firstCharacterIndex;
            linkTextLength = 0;
            m_LinkId = id;
            m_LinkText = string.Empty;
        }

        internal TMP_LinkInfo Closed(string visibleSoFar)
        {
            TMP_LinkInfo closed = this;
            closed.linkTextLength = visibleSoFar.Length - linkTextfirstCharacterIndex;
            closed.m_LinkText = visibleSoFar.Substring(linkTextfirstCharacterIndex, closed.linkTextLength);
            return closed;
        }

        public string GetLinkID()
        {
            return m_LinkId ?? string.Empty;
        }

        public string GetLinkText()
        {
            return m_LinkText ?? string.Empty;
        }
    }
}
