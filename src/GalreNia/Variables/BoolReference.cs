/*
 * Shared bool that is also a GameEvent. SetValue accepts a new value when externalSet or
 * allowBothSets is on. It stores the value before raising the event with it, so listeners reading
 * Value see the new state. allowBothSets also hides the externalSet checkbox.
 */
using GalreNia.Events;
using Febucci.UI;
using UnityEngine;
using NaughtyAttributes;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Bool Reference")]
    public class BoolReference : GameEvent<bool>
    {
        public bool Value { get { return value; } }

        [Header("Variable")]
        [SerializeField, HideIf("allowBothSets")]
        private bool externalSet = false;
        [SerializeField]
        private bool allowBothSets = false;
        [SerializeField, HideIf("externalSet")]
        private bool value;

        public void SetValue(bool value)
        {
            if (externalSet || allowBothSets)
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
