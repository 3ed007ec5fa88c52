/*
 * Asset holding a Dice in a public field. The field can be assigned directly, replaced through
 * Set, or cleared to null.
 */
using UnityEngine;
using NaughtyAttributes;
using Newtonsoft.Json;
using Astrea;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Dice Reference")]
    public class DiceReference : ScriptableObject
    {
            public Dice value;

            public void Set(Dice v)
            {
                value = v;
            }

            public void Clear()
            {
                value = null;
            }
    }
}
