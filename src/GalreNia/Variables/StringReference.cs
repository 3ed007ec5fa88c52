/*
 * A string variable asset. SetValue is accepted when either externalSet or allowBothSets is true;
 * otherwise it logs and keeps the old value.
 */
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/String Reference")]
    public class StringReference : ScriptableObject
    {
        /// <summary>
        /// Hidden when allowBothSets is on, since that flag already permits external writes.
        /// </summary>
        [SerializeField] [Header("Variable")] [HideIf("allowBothSets")]
        private bool externalSet;

        [SerializeField] private bool allowBothSets;

        /// <summary>
        /// Hidden while externalSet is true, so inspector editing and external setting are not
        /// offered together.
        /// </summary>
        [SerializeField] [HideIf("externalSet")]
        private string value;
        public string Value => value;

        public void SetExternalSet(bool value)
        {
            externalSet = value;
        }

        public void SetValue(string value)
        {
            if (externalSet || allowBothSets)
            {
                Debug.LogFormat("Setting StringReference Value to {0}", value);
                this.value = value;
            }
            else
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
        }
    }
}
