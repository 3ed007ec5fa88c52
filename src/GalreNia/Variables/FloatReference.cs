/*
 * Shared float that is also a GameEvent. SetValue stores the new value and then raises the event
 * with it, but only while externalSet is true; otherwise it logs the asset name and leaves the
 * value unchanged.
 */
using GalreNia.Events;
using Febucci.UI;
using UnityEngine;
using NaughtyAttributes;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Float Reference")]
    public class FloatReference : GameEvent<float>
    {
        public float Value { get { return value; } }

        [Header("Variable")]
        [SerializeField]
        private bool externalSet = false;
        [SerializeField, HideIf("externalSet")]
        private float value;

        public void SetValue(float value)
        {
            if (externalSet)
            {
                this.value = value;
                Raise(value);
            }
            else
            {
                Debug.Log(string.Format("Cannot set {0} from external source, because bool externalSet is false", this.name));
            }
        }
    }
}
