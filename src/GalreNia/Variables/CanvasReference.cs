/*
 * Holds a Canvas for runtime use only. The field is NonSerialized and read through Value. Set
 * copies another reference's value at call time rather than linking to it, and Clear resets it to
 * null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Canvas Reference")]
    public class CanvasReference : ScriptableObject
    {
        public Canvas Value { get { return value; } }

        [NonSerialized]
        private Canvas value;

        public void Set(Canvas v)
        {
            value = v;
        }

        public void Set(CanvasReference v)
        {
            value = v.value;
        }

        public void Clear()
        {
            value = null;
        }
    }
}
