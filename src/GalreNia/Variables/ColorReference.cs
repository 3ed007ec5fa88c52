/*
 * Stores a Color in a ScriptableObject asset. When externalSet is false, the color is edited in
 * the inspector, and SetValue leaves it unchanged and logs that the asset cannot be set. When it
 * is true, the field is hidden, and SetValue logs the new color and replaces it.
 */
using GalreNia.Events;
using Febucci.UI;
using UnityEngine;
using NaughtyAttributes;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Color Reference")]
    public class ColorReference : ScriptableObject
    {
        public Color Value { get { return value; } }

        [Header("Variable")]
        [SerializeField]
        private bool externalSet = false;
        [SerializeField, HideIf("externalSet")]
        private Color value;

        public void SetExternalSet(bool value) { this.externalSet = value; }

        public void SetValue(Color value)
        {
            if (externalSet)
            {
                Debug.LogFormat("Setting ColorReference Value to {0}", value);
                this.value = value;
            }
            else
            {
                Debug.Log(string.Format("Cannot set {0} from external source, because bool externalSet is false", this.name));
            }
        }
    }
}
