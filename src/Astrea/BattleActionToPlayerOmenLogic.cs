/*
 * Applies an omen's effect to the player object held by the GameObjectReference and ignores the
 * target argument. The enum picks direct purify or direct corrupt. Any other value casts the
 * battle action on the player with actionValue.
 */
using UnityEngine;
using GalreNia.Variables;
namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToPlayerOmenLogic",
    menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToPlayer Omen Logic")]

    public class BattleActionToPlayerOmenLogic : OmenLogic
    {
        [Header("Player Game Object Reference")]
        [SerializeField]
        private GameObjectReference playerGameObjectReference;

        [SerializeField]
        private DirectPurifyCorruptEnum directPurifyCorruptEnum;
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            // Direct purify always uses modifier NONE without sound. Direct corrupt instead
            // forwards the caller's modifier, though still without sound.
            if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectPurify)
            {
                playerGameObjectReference.value.GetComponent<CorruptionStats>().Purify(actionValue, source, CorruptionPurifyModifierEnum.NONE, false);
                return;
            }

            if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectCorrupt)
            {
                Debug.Log(corruptionPurifyModifierEnum);
                playerGameObjectReference.value.GetComponent<CorruptionStats>().Corrupt(actionValue, source, corruptionPurifyModifierEnum, false);
                return;
            }
            battleAction.CastTargetAmount(playerGameObjectReference.value, actionValue, source);
        }
    }
}
