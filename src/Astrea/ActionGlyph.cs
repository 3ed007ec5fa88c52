using System;
using Rewired;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The prompt sprite of one input action (and, for an axis, one of its directions).
    /// </summary>
    [Serializable]
    public class ActionGlyph
    {
        public int actionId;
        public Pole axisContribution;
        public Sprite glyph;

        /// <summary>
        /// The sprite for the binding's action and direction, or null when none is set.
        /// </summary>
        public static Sprite Find(ActionGlyph[] actionGlyphs, ActionElementMap actionElementMap)
        {
            if (actionGlyphs == null || actionElementMap == null) return null;

            for (int i = 0; i < actionGlyphs.Length; i++)
            {
                if (actionGlyphs[i].actionId == actionElementMap.actionId && actionGlyphs[i].axisContribution == actionElementMap.axisContribution)
                {
                    return actionGlyphs[i].glyph;
                }
            }

            return null;
        }
    }
}
