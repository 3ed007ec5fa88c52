/*
 * Holds the keyboard glyph table and returns the sprite that ActionGlyph.Find picks for a Rewired
 * binding.
 */
using Rewired;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Prompt sprites of the keyboard bindings.
    /// </summary>
    [CreateAssetMenu(fileName = "KeyboardGlyphs", menuName = "Data/Input/Keyboard Glyphs")]
    public class KeyboardGlyphs : ScriptableObject
    {
        [Header("Glyphs")]
        [SerializeField] private ActionGlyph[] actionGlyphs;

        public Sprite GetGlyph(ActionElementMap actionElementMap)
        {
            return ActionGlyph.Find(actionGlyphs, actionElementMap);
        }
    }
}
