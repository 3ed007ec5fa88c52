/*
 * An int variable asset that is also an int event. Each accepted change stores the new value and
 * raises it to subscribers; a refused change only logs and leaves the value untouched.
 */
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Int Reference")]
    public class IntReference : GameEvent<int>
    {
        [SerializeField] [Header("Variable")] [HideIf("allowBothSets")]
        private bool externalSet;

        [SerializeField] private bool allowBothSets;

        [SerializeField] private int value;
        public int Value => value;

        public void SetValue(int value)
        {
            // Either flag permits a direct set, and the new value is raised even when it equals
            // the old one.
            if (externalSet || allowBothSets)
            {
                this.value = value;
                Raise(value);
            }
            else Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
        }

        public void ChangeAmount(int amount)
        {
            // Only externalSet permits this, so allowBothSets alone cannot change the value by an
            // offset; for example, 5 with ChangeAmount(-2) stores and raises 3.
            if (externalSet)
            {
                value += amount;
                Raise(value);
            }
            else Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
        }
    }
}
