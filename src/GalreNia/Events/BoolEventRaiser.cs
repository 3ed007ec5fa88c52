/*
 * On Start, waits delayToRaise through InvokeAlternatives and then raises each configured
 * BoolEvent with its paired bool.
 */
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia.Events
{
    public class BoolEventRaiser : MonoBehaviour
    {
        [SerializeField, Header("Delay")] float delayToRaise;
        [System.Serializable]
        public class BoolEventData
        {
            public BoolEvent boolEvent;
            public bool item;
        }

        /// <summary>
        /// Each entry pairs an event asset with the value to raise it with; an empty array raises
        /// nothing.
        /// </summary>
        [SerializeField, Header("Bool Events")] BoolEventData[] boolEventDatas;
        // Start is called before the first frame update
        void Start()
        {
            InvokeAlternatives.Invoke(this, delayToRaise, () =>
            {
                // Entries are raised in array order, and an entry with no BoolEvent assigned would
                // throw here.
                for (int i = 0; i < boolEventDatas.Length; i++)
                {
                    boolEventDatas[i].boolEvent.Raise(boolEventDatas[i].item);
                }
            });
        }
    }
}
