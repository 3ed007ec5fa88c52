/*
 * Holds a BattleAction for runtime use only. The field is NonSerialized, so it is never kept in
 * the asset and starts as null. SetValue stores and logs the new action only while externalSet is
 * true; otherwise it logs the asset name and keeps the old value.
 */
using UnityEngine;
using Astrea.BattleActions;
using NaughtyAttributes;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/BattleAction Reference")]
    public class BattleActionReference : ScriptableObject
    {
        public BattleAction Value { get { return value; } }

        [Header("Variable")]
        [SerializeField]
        private bool externalSet = false;
        [System.NonSerialized]
        [HideIf("externalSet")]
        private BattleAction value = null;

        public void SetExternalSet(bool value) { this.externalSet = value; }

        public void SetValue(BattleAction value)
        {
            if (externalSet)
            {
                Debug.LogFormat("Setting BattleAction Value to {0}", value);
                this.value = value;
            }
            else
            {
                Debug.Log(string.Format("Cannot set {0} from external source, because bool externalSet is false", this.name));
            }
        }
    }
}
