// Stand-in for NaughtyAttributes: inspector-only attributes; they hold their arguments and do nothing.
using System;

namespace NaughtyAttributes
{
    /// <summary>
    /// Only four colors exist here; the NaughtyAttributes enum also has others, such as White and
    /// Green.
    /// </summary>
    public enum EColor { Black, Gray, Red, Blue }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute { public readonly string condition; public ShowIfAttribute(string condition) { this.condition = condition; } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideIfAttribute : Attribute { public readonly string condition; public HideIfAttribute(string condition) { this.condition = condition; } }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute { public readonly string text; public ButtonAttribute(string text = null) { this.text = text; } }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ShowNonSerializedFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HorizontalLineAttribute : Attribute
    {
        public readonly float thickness; public readonly EColor color;
        public HorizontalLineAttribute(float thickness = 2f, EColor color = EColor.Gray) { this.thickness = thickness; this.color = color; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class AllowNestingAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class MinValueAttribute : Attribute { public readonly float minValue; public MinValueAttribute(float minValue) { this.minValue = minValue; } }

    [AttributeUsage(AttributeTargets.Field)]
    public class ShowAssetPreviewAttribute : Attribute
    {
        public readonly int width, height;
        public ShowAssetPreviewAttribute(int width = 64, int height = 64) { this.width = width; this.height = height; }
    }
}
