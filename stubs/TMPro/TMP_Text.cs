// Stand-in for TextMesh Pro's text components (TMPro), not the library itself: a plain per-character layout.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Left,
        Right
    }

    public struct TMP_LinkInfo
    {
        internal string Id;
        internal int FirstCharacterIndex;
        internal int Length;

        public string GetLinkID()
        {
            return Id;
        }
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo;
    }

    public abstract class TMP_Text : MonoBehaviour
    {
        private const float CharacterWidth = 0.6f;
        private static readonly Regex Tag = new Regex("<(/?)([a-z]+|#)([^<>]*)>", RegexOptions.IgnoreCase);

        private string _text = string.Empty;
        private Color _color = Color.white;
        private float _fontSize = 36f;
        private string[] _lines;
        private TMP_TextInfo _textInfo;

        public string text
        {
            get => _text;
            set
            {
                _text = value ?? string.Empty;
                _lines = null;
            }
        }

        public Color color
        {
            get => _color;
            set => _color = value;
        }

        public float alpha
        {
            get => _color.a;
            set => _color = new Color(_color.r, _color.g, _color.b, value);
        }

        /// <summary>
        /// Fixed at Left here; TextMesh Pro's alignment is a settable property with many more
        /// options.
        /// </summary>
        public TextAlignmentOptions alignment => TextAlignmentOptions.Left;

        public TMP_TextInfo textInfo
        {
            get
            {
                Layout();
                return _textInfo;
            }
        }

        public float preferredWidth
        {
            get
            {
                Layout();
                int longest = 0;
                foreach (string line in _lines)
                {
                    longest = Mathf.Max(longest, line.Length);
                }
                // Every character has the same advance here, unlike TextMesh Pro, which measures
                // glyphs from the font: a longest line of 10 characters at size 36 gives 10 × 0.6
                // × 36 = 216.
                return longest * CharacterWidth * _fontSize;
            }
        }

        /// <summary>
        /// Local-space bounds: lines of font-size height centred vertically on the pivot, starting
        /// at it horizontally (left aligned).
        /// </summary>
        public Bounds textBounds
        {
            get
            {
                float width = preferredWidth;
                float height = _text.Length == 0 ? 0f : _lines.Length * _fontSize;
                return new Bounds(new Vector3(width / 2f, 0f, 0f), new Vector3(width, height, 0f));
            }
        }

        /// <summary>
        /// Lays the text out again: rich-text tags are dropped (a sprite counts as one character)
        /// and every link tag becomes a TMP_LinkInfo over the characters it encloses.
        /// </summary>
        public void ForceMeshUpdate()
        {
            var visible = new StringBuilder();
            var links = new List<TMP_LinkInfo>();
            var open = new TMP_LinkInfo();
            int last = 0;
            foreach (Match tag in Tag.Matches(_text))
            {
                visible.Append(_text, last, tag.Index - last);
                last = tag.Index + tag.Length;
                string name = tag.Groups[2].Value.ToLowerInvariant();
                if (name == "sprite")
                {
                    visible.Append('\u25A1');
                }
                else if (name == "link" && tag.Groups[1].Value.Length == 0)
                {
                    open = new TMP_LinkInfo { Id = tag.Groups[3].Value.Trim('=', '"', '\''), FirstCharacterIndex = visible.Length };
                }
                else if (name == "link")
                {
                    open.Length = visible.Length - open.FirstCharacterIndex;
                    links.Add(open);
                }
            }
            visible.Append(_text, last, _text.Length - last);
            // Only '\n' breaks a line here; a <br> tag, which TextMesh Pro renders as a line
            // break, is dropped with the other tags.
            _lines = visible.ToString().Split('\n');
            _textInfo = new TMP_TextInfo { linkInfo = links.ToArray() };
        }

        /// <summary>
        /// Index in the visible characters of the glyph under a local-space point, or -1.
        /// </summary>
        internal int CharacterAt(Vector3 localPoint)
        {
            Bounds bounds = textBounds;
            int line = Mathf.FloorToInt((bounds.max.y - localPoint.y) / _fontSize);
            if (line < 0 || line >= _lines.Length)
            {
                return -1;
            }
            int column = Mathf.FloorToInt(localPoint.x / (CharacterWidth * _fontSize));
            if (column < 0 || column >= _lines[line].Length)
            {
                return -1;
            }
            int index = column;
            for (int i = 0; i < line; i++)
            {
                index += _lines[i].Length + 1;
            }
            return index;
        }

        private void Layout()
        {
            if (_lines == null)
            {
                ForceMeshUpdate();
            }
        }
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
