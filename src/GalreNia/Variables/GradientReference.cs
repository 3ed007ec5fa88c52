/*
 * Stores a Gradient in a ScriptableObject asset. When externalSet is false, the gradient is edited
 * in the inspector, and SetValue logs a refusal and leaves it unchanged. When it is true, the
 * field is hidden, and SetValue logs the new gradient and replaces the old one.
 */
using UnityEngine;
using NaughtyAttributes;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Gradient Reference")]
    public class GradientReference : ScriptableObject
    {
        public Gradient Value { get { return value; } }

        [Header("Variable")]
        [SerializeField]
        private bool externalSet = false;
        [SerializeField, HideIf("externalSet")]
        private Gradient value;

        public void SetExternalSet(bool value) { this.externalSet = value; }

        public void SetValue(Gradient value)
        {
            if (externalSet)
            {
                Debug.LogFormat("Setting Gradient Value to {0}", value);
                this.value = value;
            }
            else
            {
                Debug.Log(string.Format("Cannot set {0} from external source, because bool externalSet is false", this.name));
            }
        }
    }
}
