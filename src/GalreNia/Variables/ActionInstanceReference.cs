/*
 * Holds an ActionInstance in an asset. While externalSet is off, the value is edited in the
 * inspector and SetValue silently does nothing. While it is on, the field is hidden in the
 * inspector and SetValue replaces the value.
 */
using UnityEngine;
using Astrea;
using NaughtyAttributes;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/ActionInstance Reference")]
    public class ActionInstanceReference : ScriptableObject
    {
        public ActionInstance Value { get { return value; } }

        [Header("Variable")]
        [SerializeField]
        private bool externalSet = false;
        [SerializeField, HideIf("externalSet")]
        private ActionInstance value;

        [Header("Debug")]
        [SerializeField]
        private bool verbose;

        public void SetExternalSet(bool value) { this.externalSet = value; }

        public void SetValue(ActionInstance value)
        {
            if (externalSet)
            {
                this.value = value;
            }
        }
    }
}
