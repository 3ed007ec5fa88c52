/*
 * Stores an AnimationCurve in a ScriptableObject asset. When externalSet is false, the curve is
 * shown in the inspector, and SetValue leaves it unchanged and logs that the asset cannot be set.
 * When it is true, the field is hidden, and SetValue logs the new curve and replaces the old one.
 */
using UnityEngine;
using NaughtyAttributes;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/AnimationCurve Reference")]
    public class AnimationCurveReference : ScriptableObject
    {
        public AnimationCurve Value { get { return value; } }

        [Header("Variable")]
        [SerializeField]
        private bool externalSet = false;
        [SerializeField, HideIf("externalSet")]
        private AnimationCurve value;

        public void SetExternalSet(bool value) { this.externalSet = value; }

        public void SetValue(AnimationCurve value)
        {
            if (externalSet)
            {
                Debug.LogFormat("Setting AnimationCurve Value to {0}", value);
                this.value = value;
            }
            else
            {
                Debug.Log(string.Format("Cannot set {0} from external source, because bool externalSet is false", this.name));
            }
        }
    }
}
