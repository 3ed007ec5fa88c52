/*
 * Holds a unit's Spine skeleton plus a table that maps each animation type to a clip name, a
 * duration or a sprite. It also holds the inspector switches that corrupted-animal and final-boss
 * code read to choose their special animation paths. The custom hooks pass through to a separate
 * CustomAnimationData asset only while enableCustomAnimationData is set, and return neutral values
 * otherwise. SetupModded replaces the whole table at runtime with a two-entry, sprite-based table
 * for modded units.
 */
using GalreNia;
using NaughtyAttributes;
using Spine.Unity;
using System.Collections;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AnimationData", menuName = "Data/Animation/AnimationData")]
    public class AnimationData : ScriptableObject
    {
        [Header("Animations")]
        public SkeletonDataAsset SkeletonDataAsset;
        /// <summary>
        /// Every lookup below scans this array in order and uses the first entry whose type
        /// matches, so a duplicate type after the first is never reached.
        /// </summary>
        public AnimationState[] animationState;

        /// <summary>
        /// Gates every hook that calls customAnimationData, except
        /// CustomBeingPurifiedAnimationCoroutine, which calls it directly.
        /// </summary>
        [SerializeField] private bool enableCustomAnimationData = false;
        [SerializeField, ShowIf(nameof(enableCustomAnimationData))]
        private CustomAnimationData customAnimationData = null;

        #region Corrupted Animal
        [Header("Corrupted Animal Only")]
        [Header("Corrupted Animal Purified")]
        public bool corruptedAnimal = false;

        [ShowIf(nameof(corruptedAnimal))]
        public AnimalPurifiedAnimation AnimalPurifiedAnimation;

        [SerializeField, ShowIf(nameof(corruptedAnimal))]
        private bool enableAfterVanishAnimationLogic = false;
        public bool EnableAfterVanishAnimationLogic => enableAfterVanishAnimationLogic;

        [SerializeField, ShowIf(nameof(corruptedAnimal))]
        private bool enableCustomBeingPurifiedAnimationCoroutine = false;
        public bool EnableCustomBeingPurifiedAnimationCoroutine => enableCustomBeingPurifiedAnimationCoroutine;

        [Header("OverCorruption")]
        [SerializeField, ShowIf(nameof(showCustomOverCorruptionAnimation))]
        private bool enableCustomOverCorruptionAnimation = false;
        public bool EnableCustomOverCorruptionAnimation => enableCustomOverCorruptionAnimation;

        [SerializeField, ShowIf(nameof(enableCustomOverCorruptionAnimation))]
        private AnimationType overCorruptionAnimationType;
        /// <summary>
        /// This flag and showCustomOverCorruptionAnimationComplex each hide the other option once
        /// it is ticked, so the inspector offers only one of the simple and complex over-corruption
        /// overrides at a time.
        /// </summary>
        private bool showCustomOverCorruptionAnimation => corruptedAnimal && !enableCustomOverCorruptionAnimationComplex; 
        public AnimationType OverCorruptionAnimationType => overCorruptionAnimationType;

        [SerializeField, ShowIf(nameof(showCustomOverCorruptionAnimationComplex))]
        private bool enableCustomOverCorruptionAnimationComplex = false;
        private bool showCustomOverCorruptionAnimationComplex => corruptedAnimal && !enableCustomOverCorruptionAnimation;
        public bool EnableCustomOverCorruptionAnimationComplex => enableCustomOverCorruptionAnimationComplex;

        [SerializeField]
        private bool dontReturnToPreviousAnimationAfterOverCorruptAnimation = false;
        public bool DontReturnToPreviousAnimationAfterOverCorruptAnimation => dontReturnToPreviousAnimationAfterOverCorruptAnimation;

        [Header("Attack")]
        [SerializeField, ShowIf(nameof(corruptedAnimal))]
        private bool enableCustomAttackAnimationLogic = false;
        public bool EnableCustomAttackAnimationLogic => enableCustomAttackAnimationLogic;

        [SerializeField, ShowIf(nameof(corruptedAnimal))]
        private bool useCustomAttackAnimationLogicOnOverCorruptionAttack = false;
        public bool UseCustomAttackAnimationLogicOnOverCorruptionAttack => useCustomAttackAnimationLogicOnOverCorruptionAttack;

        [SerializeField]
        private bool enableCustomAttackAnimationChangeType = false;
        public bool EnableCustomAttackAnimationChangeType => enableCustomAttackAnimationChangeType;

        [SerializeField, ShowIf(nameof(enableCustomAttackAnimationChangeType))]
        private AnimationChangeType customAttackAnimationChangeType;
        public AnimationChangeType CustomAttackAnimationChangeType => customAttackAnimationChangeType;

        #region Astrea First Phase
        [Header("Astrea First Phase")]
        [SerializeField]
        private bool astreaFirstPhase = false;
        public bool AstreaFirstPhase => astreaFirstPhase;

        [SerializeField]
        private bool collapsedAstrea = false;
        public bool CollapsedAstrea => collapsedAstrea;

        [Header("Astrea Second Phase Defeat")]
        [SerializeField]
        private bool astreaSecondPhase = false;
        public bool AstreaSecondPhase => astreaSecondPhase;

        #endregion

        /// <summary>
        /// Returns the clip name of the first state whose type matches, or an empty string when no
        /// state has that type.
        /// </summary>
        public string GetAnimationByType(AnimationType animationType)
        {
            for (int i = 0; i < animationState.Length; i++)
            {
                AnimationState state = animationState[i];

                if (state.GetAnimationType() == animationType)
                {
                    return state.GetAnimationName();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// A cheap existence test that reads only the types and never touches the skeleton data.
        /// </summary>
        public bool HasAnimation(AnimationType animationType)
        {
            for (int i = 0; i < animationState.Length; i++)
            {
                if (animationState[i].GetAnimationType() == animationType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up the matching state's clip name in the skeleton data and returns that clip's
        /// length in seconds, or 0 when no state has the type.
        /// </summary>
        public float GetAnimationDuration(AnimationType animationType)
        {
            for (int i = 0; i < animationState.Length; i++)
            {
                AnimationState state = animationState[i];

                if (state.GetAnimationType() == animationType)
                {
                    // GetSkeletonData(false) returns the skeleton data without suppressing errors,
                    // and FindAnimation resolves the stored name to the Spine animation whose
                    // Duration is returned.
                    return SkeletonDataAsset.GetSkeletonData(false).FindAnimation(state.GetAnimationName()).Duration;
                }
            }

            return 0f;
        }

        /// <summary>
        /// Does nothing when custom data is disabled; otherwise passes this asset along so the
        /// custom logic can read its settings.
        /// </summary>
        public void OnReceiveCorruption(SpriteControl spriteControl, CorruptionStats corruptionStats)
        {
            if (enableCustomAnimationData)
            {
                customAnimationData.OnReceiveCorruption(spriteControl, corruptionStats, this);
            }
        }


        /// <summary>
        /// Short-circuits: returns false without touching customAnimationData when custom data is
        /// disabled, and otherwise returns whatever the custom handler reports.
        /// </summary>
        public bool OnReceivePurify(SpriteControl spriteControl, CorruptionStats corruptionStats)
        {
            return enableCustomAnimationData && customAnimationData.OnReceivePurify(spriteControl, corruptionStats, this);
        }

        public void OnActivateDice(GameObject source)
        {
            if (enableCustomAnimationData)
            {
                customAnimationData.OnActivateDice(source);
            }
        }

        /// <summary>
        /// Returns AnimationType.Null when custom data is off, so callers can treat Null as "use
        /// the default attack animation".
        /// </summary>
        public AnimationType GetCustomAttackAnimationType(SpriteControl spriteControl, EnemySFXData enemySFXData)
        {
            if (enableCustomAnimationData)
            {
                return customAnimationData.GetCustomAttackAnimationType(spriteControl, enemySFXData);
            }

            return AnimationType.Null;
        }

        public AnimationType GetCustomOvercorruptAnimationType(SpriteControl spriteControl, EnemySFXData enemySFXData)
        {
            if (enableCustomAnimationData)
            {
                return customAnimationData.GetCustomOvercorruptAnimationType(spriteControl, enemySFXData);
            }

            return AnimationType.Null;
        }

        public void AfterVanishAnimationLogic(SpriteControl spriteControl)
        {
            if (enableCustomAnimationData)
            {
                customAnimationData.AfterVanishAnimationLogic(spriteControl);
            }
        }

        /// <summary>
        /// Starts the custom coroutine on the shared CoroutineHandler and yields until it finishes,
        /// so the caller waits for the whole custom purify sequence.
        /// </summary>
        public IEnumerator CustomBeingPurifiedAnimationCoroutine(SpriteControl spriteControl)
        {
            yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(customAnimationData.CustomBeingPurifiedAnimationCoroutine(spriteControl));
        }

        #endregion Corrupted Animal

        /// <summary>
        /// Not serialized, so it starts false and becomes true only through SetupModded at runtime.
        /// </summary>
        private bool modded = false;
        public bool Modded => modded;

        /// <summary>
        /// Same first-match scan as GetAnimationByType, but returns the state's ModdedSprite, or
        /// null when no state has the type.
        /// </summary>
        public Sprite GetModdedSpriteByType(AnimationType animationType)
        {
            for (int i = 0; i < animationState.Length; i++)
            {
                AnimationState state = animationState[i];

                if (state.GetAnimationType() == animationType)
                {
                    return state.ModdedSprite;
                }
            }

            return null;
        }

        /// <summary>
        /// Discards any authored states. Afterwards lookups find only Idle and Die, so any other
        /// type gives an empty name, false, 0 or null.
        /// </summary>
        public void SetupModded(Sprite idleSprite, Sprite brokenSprite)
        {
            modded = true;
            animationState = new AnimationState[2];
            animationState[0] = new AnimationState(AnimationType.Idle, idleSprite);
            animationState[1] = new AnimationState(AnimationType.Die, brokenSprite);
        }
    }
}
