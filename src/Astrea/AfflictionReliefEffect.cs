using DG.Tweening;
using GalreNia;
using NaughtyAttributes;
using System.Collections;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>
    /// A single class covers both sides. With affliction true the owner is corrupted at end of
    /// turn; with it false the owner is purified and the effect counts down by one per activation.
    /// </summary>
    [CreateAssetMenu(fileName = "AfflictionEffect", menuName = "Data/Battle/Effects/Affliction Effect")]
    public class AfflictionReliefEffect : Effect
    {
        [Header("Affliction")]
        [SerializeField] private bool affliction;
        [SerializeField] private SothisOmensHandler sothisOmensHandler;

        [Header("Achievement Affliction")]
        [SerializeField] [ShowIf(nameof(affliction))] private ThisisFineAchievementData thisisFineAchievementData;

        [Header("VFX")]
        [SerializeField] private float reliefXPosition;
        [SerializeField] private float afflictionXPosition;

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            var conditionActivation = localizationManager.GetLocalizedAtTheEndOfItsTurn(false);
            // The owner-receive text is built with the negated flag, so relief passes true and
            // affliction passes false.
            var effect = localizationManager.GetLocalizedEffectOwnerReceiveFormatted(!affliction, amount);

            if (affliction)
            {
                // (German case): need to lower the first letter of final string if not starting with something else than the owner (like a percentage)
                if (LanguagesIndexes.IsCurrentLanguageGerman())
                {
                    // Word order is swapped for German: the effect comes first, then the lowered
                    // condition. Both parts drop their last character so only one final dot ends
                    // the sentence.
                    return effect.RemoveLast() + localizationManager.GetLocalizedSpace() + conditionActivation.RemoveLast().LowercaseFirst() + ".";
                }

                return conditionActivation + localizationManager.GetLocalizedSpace() + effect;
            }
            else
            {
                // (German case): need to lower the first letter of final string if not starting with something else than the owner (like a percentage)
                if (LanguagesIndexes.IsCurrentLanguageGerman())
                {
                    // The argument order is swapped for German just as above, so the same format
                    // string receives the effect first.
                    return localizationManager.GetLocalizedConditionActivationThenDecreaseFormatFormatted(effect.RemoveLast(), conditionActivation.RemoveLast().LowercaseFirst(), this);
                }

                return localizationManager.GetLocalizedConditionActivationThenDecreaseFormatFormatted(conditionActivation, effect.RemoveLast(), this);
            }
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Initialization goes through the same path as an increase, so the first application
            // plays the same feedback and side effects.
            EffectIncreased(effectAmount, effectOwner, source);

            if (IsVFXEnabled())
            {
                // start with relief as default
                var affectedUnitEffects = effectOwner.GetComponent<UnitEffects>();

                // we need to check if the opposite effect is present, in this case we need to set the affliction or relief active position
                if (affliction)
                {
                    // If the opposite effect is already active, both visuals switch to their side
                    // offsets. Otherwise this one stays centred at zero.
                    if (affectedUnitEffects.IsReliefActiveSetReliefAndAfflictionActivePosition())
                    {
                        SetReliefAndAfflictionActivePosition(effectOwner);
                    }
                    else
                    {
                        SetVFXLocalXPosition(effectOwner, 0);
                    }
                }
                else
                {
                    if (affectedUnitEffects.IsAfflictionActiveSetReliefAndAfflictionActivePosition())
                    {
                        SetReliefAndAfflictionActivePosition(effectOwner);
                    }
                    else
                    {
                        SetVFXLocalXPosition(effectOwner, 0);
                    }
                }
            }
        }

        public void SetReliefAndAfflictionActivePosition(GameObject effectOwner)
        {
            if (affliction)
            {
                SetVFXLocalXPosition(effectOwner, afflictionXPosition);
            }
            else
            {
                SetVFXLocalXPosition(effectOwner, reliefXPosition);
            }
        }

        public void SetVFXLocalXPosition(GameObject effectOwner, float xPosition)
        {
            // Returns null when no visual instance exists for this owner, and then nothing is
            // moved.
            var vfx = ReferenceSingleton<VFXHandler>.Instance.GetVFXInstanceFromVFXHolders(effectOwner, this);

            if (vfx != null)
            {
                // The element to offset is the first child of the instance, not the root.
                var components = vfx.VFXInstance.transform.GetFirstChild();

                // position self corruption element
                if (affliction)
                {
                    components.transform.SetLocalX(xPosition);
                }
                // position self purification element
                else
                {
                    components.transform.SetLocalX(xPosition);
                }
            }
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            SpawnActivationAndApplyVFX(effectOwner);

            if (affliction)
            {
                var playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();

                // The return value is ignored here. The call is made only for its activation side
                // effect on the player.
                playerEffects.IsSoulStigmaEffectActiveWithActivation();

                thisisFineAchievementData.Unlock(true);
            }
            else
            {
                // if the owner is a companion we only play Sothis Omen
                if (effectOwner.GetComponent<CompanionCorruptionStats>())
                {
                    sothisOmensHandler.ActivateGoddessCartoucheOmen();
                }
            }
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            /*
             * Void Companion Fix: The VFX was showing before the previous spell animation. Problem with Affliction Relief and/or Healbot(Could affect Question Mark ?).
             * Now, all actions after the original first action are specified to be added inside the Action Queue if they are not.
             * We've added the attributes "forcefullyActivateUntilAllHaveFinished" and "forcefullyActivateAsNextStartOfTurnAction" to be able to still enqueue actions all actions after the reference action.
             */
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfflictionReliefHealbotForcefulStreamAction(AfflictionReliefCoroutine(effectAmount, effectOwner));

            // send game state to battle leo control so that it can check the current state and know what has to be done
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);

            return effectAmount;
        }

        public override int OptionalActivateEffect(int effectAmount, GameObject effectOwner)
        {
            var unitEffects = effectOwner.GetComponent<UnitEffects>();

            // This variant runs immediately with no delays, for callers that are outside the
            // queue.
            AfflictionReliefDefaultActivation(effectAmount, effectOwner, unitEffects);

            // SPECIFIC: need to decrease the current effect value only once per turn but spread the calls to the unit (one per die effect)
            if (!affliction)
            {
                // Relief loses exactly one point per activation. Affliction is not decreased here.
                unitEffects.IsEffectActiveAndDecreaseEffect(this, 1, true);
            }

            return effectAmount;
        }

        private IEnumerator AfflictionReliefCoroutine(int effectAmount, GameObject effectOwner)
        {
            yield return new WaitForSeconds(0.3f);

            var unitEffects = effectOwner.GetComponent<UnitEffects>();

            AfflictionReliefDefaultActivation(effectAmount, effectOwner, unitEffects);

            // SPECIFIC: need to decrease the current effect value only once per turn but spread the calls to the unit (one per die effect)
            if (!affliction)
            {
                // The pause lets the purify feedback play out before the counter visibly drops.
                yield return new WaitForSeconds(0.5f);
                unitEffects.IsEffectActiveAndDecreaseEffect(this, 1, true);
            }

            yield return new WaitForSeconds(0.5f);
        }

        private void AfflictionReliefDefaultActivation(int effectAmount, GameObject effectOwner, UnitEffects unitEffects)
        {
            unitEffects.IsEffectActive(this);

            var unitStats = effectOwner.GetComponent<CorruptionStats>();

            SpawnActivationAndApplyVFX(effectOwner);

            if (affliction)
            {
                // Clara Aunt: if Ethereal Plume Omen is used, and not twice in a battle phase, the Affliction's value is doubled.
                if (unitStats is CorruptedAnimalCorruptionStats && sothisOmensHandler.ActivateEtherealPlumeOmenActiveOmen())
                {
                    // This doubles only the local amount, not the stored effect value.
                    effectAmount *= 2;
                }

                unitStats.Corrupt(effectAmount, null, CorruptionPurifyModifierEnum.AFFLICTIONRELIEF, false);
            }
            else
            {
                unitStats.Purify(effectAmount, null, CorruptionPurifyModifierEnum.AFFLICTIONRELIEF, false);
            }
        }

        private void SpawnActivationAndApplyVFX(GameObject effectOwner)
        {
            // PlaySFX
            PlayEffectActivationSFX();

            // spawn first FX
            SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 3);

            if (IsVFXEnabled())
            {
                var selfElement = ReferenceSingleton<VFXHandler>.Instance.GetVFXInstanceFromVFXHolders(effectOwner, this);

                if (selfElement != null)
                {
                    // start animation
                    var vfxInstance = selfElement.VFXInstance;
                    // The animation is rewound before playing so a repeat activation restarts it
                    // from the beginning.
                    vfxInstance.GetComponentInChildren<DOTweenAnimation>().DORewind();
                    vfxInstance.GetComponentInChildren<DOTweenAnimation>().DOPlay();
                }
            }
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            if (IsVFXEnabled())
            {
                var owner = effectOwner.GetComponent<UnitEffects>();

                if (affliction)
                {
                    // Removing one side tells the opposite effect, if present, to return to its
                    // centred position.
                    owner.IsReliefActiveResetPosition();
                }
                else
                {
                    owner.IsAfflictionActiveResetPosition();
                }
            }

            // Base removal runs last, after the opposite visual has been repositioned.
            base.RemoveEffect(effectAmount, effectOwner);
        }
    }
}
