/*
 * Plays its VFX and SFX on activation, leaving the stack unchanged. When the effect is added from
 * the second battle turn onward, it also hides the owner's over-corruption display. The
 * description wraps the localized text in the "after first ... can't see meter" template.
 */
using Astrea;
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "ObscureEffect", menuName = "Data/Battle/Effects/Enemy/Obscure Effect")]
    public class ObscureEffect : Effect
    {
        [SerializeField]
        private PlayerRunData playerRunData;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return localizationManager.GetLocalizedAfterFirstCantSeeMeterBase(GetLocalizedDescription());
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            SpawnVFX(GetVFXOwnerPosition(effectOwner));
            PlayEffectActivationSFX();
            return effectAmount;
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Hides the display only when at least one battle is recorded and the current battle
            // counter is 2 or more; an effect added on turn 1 does not hide anything at
            // Initialize.
            if(playerRunData.CurrentTurnAreaTurnsBattles.Count > 0 && playerRunData.CurrentBattle.BattleTurnCounter >= 2)
            {
                effectOwner.GetComponent<CorruptedAnimalEffects>().ToggleHideOverCorruption(true);
            }
        }
    }
}
