// Stand-in for TextMeshPro text (TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_FontAsset): text and style values kept, nothing rendered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Only stores text and style values: ForceMeshUpdate does nothing and GetPreferredValues and
    /// GetRenderedValues always give zero in this stub, whereas TextMeshPro builds a mesh and
    /// measures the laid-out text.
    /// </summary>
    public enum TextAlignmentOptions { TopLeft = 257, Left = 513, Center = 514 }

    public class TMP_FontAsset : ScriptableObject
    {
        public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();
    }

    public class TMP_TextInfo
    {
        public int lineCount;
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected float m_fontSizeMax = 72f;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        public virtual string text { get => m_text; set => m_text = value; }
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public virtual Material fontSharedMaterial { get => m_sharedMaterial != null ? m_sharedMaterial : m_sharedMaterial = new Material(material); set => m_sharedMaterial = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public float fontSizeMax { get => m_fontSizeMax; set => m_fontSizeMax = value; }
        public bool enableAutoSizing { get => m_enableAutoSizing; set => m_enableAutoSizing = value; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }

        // Lines come from explicit line breaks only: there is no layout to wrap the text.
        public TMP_TextInfo textInfo => new TMP_TextInfo { lineCount = string.IsNullOrEmpty(m_text) ? 0 : m_text.Split('\n').Length };

        public void SetText(string sourceText) => text = sourceText;
        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;
        public void SetText(string sourceText, float arg0, float arg1) => text = Format(sourceText, arg0, arg1);

        // TMP's numeric placeholders: {i} writes the value with no decimals, {i:n} with n decimals.
        static string Format(string source, params float[] args) =>
            source == null ? null : Regex.Replace(source, @"\{(\d)(?::(\d+))?\}", m =>
            {
                int i = m.Groups[1].Value[0] - '0';
                if (i >= args.Length) return m.Value;
                int decimals = m.Groups[2].Success ? int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) : 0;
                return args[i].ToString("F" + decimals, CultureInfo.InvariantCulture);
            });

        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }
        public Vector2 GetPreferredValues() => Vector2.zero;
        public Vector2 GetRenderedValues() => Vector2.zero;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
