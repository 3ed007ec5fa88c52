/*
 * Holds a ForgeDiceReward set at runtime. The field is private without SerializeField, so Unity
 * does not save it in the asset; it holds only what Set assigns, until Clear resets it to null.
 */
using UnityEngine;
using NaughtyAttributes;
using Newtonsoft.Json;
using Astrea;
using UnityEngine.UI;
using TMPro;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/ForgeDiceReward Reference")]
    public class ForgeDiceRewardReference : ScriptableObject
    {
        public ForgeDiceReward Value { get { return value; } }

        [Header("Forge Dice Reward")]
        private ForgeDiceReward value;

        public void Set(ForgeDiceReward v)
        {
            value = v;
        }

        public void Clear()
        {
            value = null;
        }
    }
}
