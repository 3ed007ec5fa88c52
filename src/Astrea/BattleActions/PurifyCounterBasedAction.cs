/*
 * Base for purify actions whose counter subclasses read from the shared player dice holder.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    public class PurifyCounterBasedAction : PurifyCorruptWithMultiplierActions
    {
        [Header("Action Specifics")]
        [SerializeField] protected PlayerDiceHolder playerDiceHolder;
    }
}
