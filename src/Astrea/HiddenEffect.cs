/*
 * Hides the owner's dice face on activation and animates the hiding: the Close animation plays
 * unless Skill is already playing, and Skill loops once Close ends. The face is revealed again
 * only after UnitEffects no longer reports the effect as active. A separate public method plays
 * the Open animation and returns its length so callers can wait for it. The description uses a
 * dedicated string for infinite amounts and always ends with the reroll note.
 */
using Astrea;
using FMODUnity;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "HiddenEffect", menuName = "Data/Battle/Effects/Enemy/Hidden Effect")]
    public class HiddenEffect : Effect
    {
        private const string hiddenRemovedByRerollID = "HiddenRemovedByReroll";
        [Header("SFX")]
        [SerializeField]
        private EventReference hidingSFX;
        [SerializeField]
        private EventReference unhidingSFX;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string description = "";
            // Amounts at or above EffectsValues.INFINITY use the fixed infinite text instead of
            // the count template.
            if (amount >= EffectsValues.INFINITY)
            {
                description += ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("HiddenInf_D");
            }
            else
            {
                description += base.GetEffectDescription(amount);
            }
            return description + "\n" + localizationManager.GetLocalizedString(hiddenRemovedByRerollID);
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            effectOwner.GetComponent<CorruptedAnimalActivation>().HideDiceFace(true);

            SpriteControl spriteControl = effectOwner.GetComponent<SpriteControl>();
            // Sound choice: the hiding sound plays when the owner has a Close animation and is not
            // in Skill; the generic activation sound plays when it has no Close animation; no
            // sound plays when Close exists but Skill is already playing.
            if (spriteControl.HasAnimation(AnimationType.Close) && !spriteControl.IsAnimationPlaying(AnimationType.Skill))
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(hidingSFX);
            }
            else if(!spriteControl.HasAnimation(AnimationType.Close))
            {
                PlayEffectActivationSFX();
            }
            // Close plays only if Skill isn't running; when Close finishes, Skill takes over as a
            // looping animation.
            spriteControl.PlayAnimationIfSpecificAnimationIsNotPlaying(AnimationType.Close, AnimationType.Skill, AnimationChangeType.StayInTheNewAnimationNotLooping
                , () =>
            {
                spriteControl.PlayAnimation(AnimationType.Skill, AnimationChangeType.StayInTheNewAnimationLooping);
            });
            SpawnVFX(GetVFXOwnerPosition(effectOwner));

            return effectAmount;
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            // Checks whether the effect is still listed on the owner, and reveals the face only
            // once it is gone, so the dice stay hidden while any of the effect remains.
            bool isEffectOwnerStillHidden = effectOwner.GetComponent<UnitEffects>().IsEffectActive(this);
            if(!isEffectOwnerStillHidden)
                effectOwner.GetComponent<CorruptedAnimalActivation>().HideDiceFace(false);
        }

        /// <summary>
        /// Plays the Open animation if the owner has one and returns its duration, 0 otherwise
        /// </summary>
        public float LeaveHiddenAnimationGetHiddenAnimationTime(GameObject effectOwner)
        {
            SpriteControl effectOwnerSpriteControl = effectOwner.GetComponent<SpriteControl>();
            // Owners without an Open animation return 0, so callers do not wait.
            if (effectOwnerSpriteControl.HasAnimation(AnimationType.Open))
            {
                // The unhiding sound is skipped during Skill, but the Open animation still plays
                // and its duration is still returned.
                if (!effectOwnerSpriteControl.IsAnimationPlaying(AnimationType.Skill))
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(unhidingSFX);
                }
                effectOwnerSpriteControl.PlayAnimation(AnimationType.Open, AnimationChangeType.ReturnToIdleAnimation);
                return effectOwnerSpriteControl.GetAnimationDuration(AnimationType.Open);
            }
            return 0f;
        }
    }
}
