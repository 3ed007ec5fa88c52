/*
 * Holds an FMOD EventReference in an asset. It is edited in the inspector while externalSet is
 * off; while externalSet is on, it is hidden there and SetValue replaces it, and otherwise
 * SetValue silently does nothing. PlaySFX plays whichever event is stored at call time once
 * through FMOD's RuntimeManager.PlayOneShot.
 */
using UnityEngine;
using FMODUnity;
using NaughtyAttributes;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using GalreNia.Events;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/FMODEventReference Reference")]
    public class FMODEventReferenceReference : ScriptableObject
    {
        public EventReference Value { get { return value; } }

        [Header("Variable")]
        [SerializeField]
        private bool externalSet = false;
        [SerializeField, HideIf("externalSet")]
        private EventReference value;

        [Header("Debug")]
        [SerializeField]
        private bool verbose;

        public void SetExternalSet(bool value) { this.externalSet = value; }

        public void SetValue(EventReference value)
        {
            if (externalSet)
            {
                this.value = value;
            }
        }

        public void PlaySFX()
        {
            FMODUnity.RuntimeManager.PlayOneShot(value);
        }
    }
}
