using System;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The bonus starting effects a rewarded sentinel can get, one entry per reward level; a
    /// sentinel of level N gets one effect picked from entry N.
    /// </summary>
    [CreateAssetMenu(fileName = "CompanionRewardStartingEffect", menuName = "Data/Rewards/CompanionRewardStartingEffect", order = 0)]
    public class CompanionRewardStartingEffect : ScriptableObject
    {
        [Header("Starting Effects Per Level")]
        [SerializeField] private CompanionRewardStartingEffectLevel[] companionRewardStartingEffects = new CompanionRewardStartingEffectLevel[0];

        public CompanionRewardStartingEffectLevel[] CompanionRewardStartingEffects => companionRewardStartingEffects;
    }

    /// <summary>
    /// The starting effects offered at one reward level; an empty array adds none.
    /// </summary>
    [Serializable]
    public class CompanionRewardStartingEffectLevel
    {
        public StartingEffect[] StartingEffects = new StartingEffect[0];
    }
}
