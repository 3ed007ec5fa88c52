/*
 * Map node asset that always yields one fixed event, marks the node as a non-random event and
 * stores the event's name; nothing is rolled or recorded in the repeated-events list.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "FixedEventLocation", menuName = "Data/Map/Fixed Event Location")]
    public class FixedEventLocation : Location
    {
        [Header("Events")]
        [SerializeField] CustomEventSetup customEventSetup;
        public CustomEventSetup CustomEventSetup => customEventSetup;

        public override NodeData GetNodeData()
        {
            return new NodeData() { NodeEnum = NodeEnum.NOTRANDOMEVENT, Event = customEventSetup.name}; ;
        }
    }
}
