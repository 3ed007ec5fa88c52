/*
 * Data assets that hold FMOD event references for the player character, companions and enemies,
 * and play some of them. SFXData is the base: it holds the receive-purify and receive-corruption
 * events that the character, companion and enemy assets all inherit. Most members are read-only
 * getters that other code uses to play the events. The few play methods send their event to the
 * shared SFXHandler singleton, and NaughtyAttributes' Button attribute also shows them as
 * inspector buttons. In EnemySFXData each sound has an enable flag. That flag only hides fields in
 * the inspector, so callers must check it. An enemy asset can also point to a CustomEnemySFXData,
 * whose overridable method picks a custom over-corruption sound.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;
using DemiLib;
using NaughtyAttributes;

namespace Astrea
{
    /// <summary>
    /// Made through the editor's Create menu; one asset is shared by every object that references
    /// it, so edits affect all characters using it.
    /// </summary>
    [CreateAssetMenu(fileName = "CharacterSFXData", menuName = "Data/SFX/CharacterSFXData")]
    public class CharacterSFXData : SFXData
    {
        /// <summary>
        /// Read through UsingDice by PlayerSpriteControl, which keeps the playing instance so its
        /// receive-corruption sound can skip while this one plays.
        /// </summary>
        [SerializeField] private EventReference usingDice = default;
        /// <summary>
        /// Has no getter; it plays only through PlayerLosingHeartSFX, which PlayerHearts calls when
        /// a single heart is lost.
        /// </summary>
        [SerializeField] private EventReference losingHeart = default;
        /// <summary>
        /// Played through PlayerLosingGameSFX when the last heart is lost outside the tutorial.
        /// </summary>
        [SerializeField] private EventReference losingGame = default;
        [SerializeField] private EventReference talking = default;

        public EventReference UsingDice
        {
            get { return usingDice; }
        }

        public EventReference Talking
        {
            get { return talking; }
        }

        /// <summary>
        /// Plays the event through the shared handler without keeping an instance, unlike
        /// UsingDice, which the caller plays with an instance reference.
        /// </summary>
        [Button]
        public void PlayerLosingHeartSFX()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(losingHeart);
        }

        [Button]
        public void PlayerLosingGameSFX()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(losingGame);
        }

        [Button]
        public void PlayerTalkingSFX()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(talking);
        }
    }

    /// <summary>
    /// Exposes getters only, so the code that reads these references does the playing.
    /// </summary>
    [CreateAssetMenu(fileName = "CompanionSFXData", menuName = "Data/SFX/CompanionSFXData")]
    public class CompanionSFXData : SFXData
    {
        [SerializeField] private EventReference usingDice = default;
        [SerializeField] private EventReference breaking = default;
        [SerializeField] private EventReference repairing = default;

        public EventReference UsingDice
        {
            get { return usingDice; }
        }

        public EventReference Breaking
        {
            get { return breaking; }
        }

        public EventReference Repairing
        {
            get { return repairing; }
        }
    }

    /// <summary>
    /// The default method does nothing, so an enemy slot that holds a plain instance of this type
    /// plays no custom sound. It has no Create menu entry of its own.
    /// </summary>
    public class CustomEnemySFXData : ScriptableObject
    {
        public virtual void PlayCustomOverCorruptionSFX() { }
    }

    [CreateAssetMenu(fileName = "AtrociousDecimatorCustomEnemySFXData", menuName = "Data/SFX/AtrociousDecimatorCustomEnemySFXData")]
    public class AtrociousDecimatorCustomEnemySFXData : CustomEnemySFXData
    {
        /// <summary>
        /// Runtime state read at play time; both references must be assigned in the asset before
        /// the override runs.
        /// </summary>
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals = null;
        [SerializeField] private HatchingChrysalisEffect hatchingChrysalisEffect = null;

        [SerializeField] private EventReference overCorrupt = default;
        [SerializeField] private EventReference cocoonOverCorrupt = default;

        public override void PlayCustomOverCorruptionSFX()
        {
            // Checks only the first entry of activeCorruptedAnimals, so the list needs at least
            // one element, because First throws on an empty sequence. That object also needs a
            // UnitEffects component. If that animal carries the hatching chrysalis effect, the
            // cocoon variant plays; otherwise the plain over-corrupt event plays.
            if(currentCorruptedAnimals.activeCorruptedAnimals.First().GetComponent<UnitEffects>().IsEffectActive(hatchingChrysalisEffect))
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(cocoonOverCorrupt);
            }
            else
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(overCorrupt);
            }
        }
    }

    [CreateAssetMenu(fileName = "EnemySFXData", menuName = "Data/SFX/EnemySFXData")]
    public class EnemySFXData : SFXData
    {
        [Header("Enemy Attack SFX")]
        [SerializeField] private bool enableEnemyAttack = false;
        [SerializeField, ShowIf("enableEnemyAttack")] private EventReference enemyAttack = default;
        [SerializeField] private bool enableEnemyAttackDelay = false;
        /// <summary>
        /// Meaningful only when enableEnemyAttackDelay is set; this class stores the value and
        /// never applies it.
        /// </summary>
        [SerializeField, ShowIf("enableEnemyAttackDelay")] private float enemyAttackDelay = 0;
        [SerializeField] private bool enableEnemyOverCorruptAttackSkillSFX = false;
        [SerializeField, ShowIf("enableEnemyOverCorruptAttackSkillSFX")] private EventReference enemyOverCorruptAttackSkillSFX = default;
        /// <summary>
        /// This flag appears only when the skill SFX flag is on. The delay below depends only on
        /// this flag, so it can still show after the skill flag is turned off.
        /// </summary>
        [SerializeField, ShowIf("enableEnemyOverCorruptAttackSkillSFX")] private bool enableEnemyOverCorruptAttackSkillDelay = false;
        [SerializeField, ShowIf("enableEnemyOverCorruptAttackSkillDelay")] private float enemyOverCorruptAttackSkillDelay = 0;

        [Header("Over Corrupt SFX")]
        [SerializeField] private bool enableOverCorrupt = false;
        [SerializeField, ShowIf("enableOverCorrupt")] private EventReference overCorrupt = default;
        /// <summary>
        /// Independent of enableOverCorrupt; callers decide which flag takes precedence when both
        /// are set.
        /// </summary>
        [SerializeField] private bool enableCustomOverCorrupt = false;
        [SerializeField, ShowIf("enableCustomOverCorrupt")] private CustomEnemySFXData customEnemySFXData = null;

        [Header("Start of Battle SFX")]
        [SerializeField] private bool enableStartOfBattle = false;
        [SerializeField, ShowIf("enableStartOfBattle")] private EventReference startOfBattle = default;

        [Header("Purified SFX")]
        [SerializeField] private bool enablePurified = false;
        [SerializeField, ShowIf("enablePurified")] private EventReference purified = default;
        /// <summary>
        /// Not tied to enablePurified, so an enemy can both play its own purified sound and opt out
        /// of the generic one.
        /// </summary>
        [SerializeField] private bool disableGenericPurifiedSFX = false;

        [Header("Purified Run Away SFX")]
        [SerializeField] private bool enablePurifiedRunAway = false;
        [SerializeField, ShowIf("enablePurifiedRunAway")] private EventReference purifiedRunAway = default;

        [Header("Vanish SFX")]
        [SerializeField] private bool enableVanish = false;
        [SerializeField, ShowIf("enableVanish")] private EventReference vanish = default;

        /// <summary>
        /// Getters only, with no setters, so at runtime the values come solely from the serialized
        /// asset.
        /// </summary>
        public bool EnableEnemyAttack
        {
            get { return enableEnemyAttack; }
        }

        public bool EnableEnemyAttackDelay
        {
            get { return enableEnemyAttackDelay; }
        }

        public float EnemyAttackDelay
        {
            get { return enemyAttackDelay; }
        }

        public bool EnableEnemyOverCorruptAttackSkillSFX
        {
            get { return enableEnemyOverCorruptAttackSkillSFX; }
        }

        public EventReference EnemyOverCorruptAttackSkillSFX
        {
            get { return enemyOverCorruptAttackSkillSFX; }
        }

        public bool EnableEnemyOverCorruptAttackSkillDelay
        {
            get { return enableEnemyOverCorruptAttackSkillDelay; }
        }

        public float EnemyOverCorruptAttackSkillDelay
        {
            get { return enemyOverCorruptAttackSkillDelay; }
        }

        public bool EnableOverCorrupt
        {
            get { return enableOverCorrupt; }
        }

        public EventReference OverCorrupt
        {
            get { return overCorrupt; }
        }

        public bool EnableCustomOverCorrupt
        {
            get { return enableCustomOverCorrupt; }
        }

        public CustomEnemySFXData CustomEnemySFXData
        {
            get { return customEnemySFXData; }
        }

        public bool EnableStartOfBattle
        {
            get { return enableStartOfBattle; }
        }

        public EventReference StartOfBattle
        {
            get { return startOfBattle; }
        }

        public bool EnablePurified
        {
            get { return enablePurified; }
        }

        public EventReference Purified
        {
            get { return purified; }
        }

        public bool DisableGenericPurifiedSFX
        {
            get { return disableGenericPurifiedSFX; }
        }

        public bool EnablePurifiedRunAway
        {
            get { return enablePurifiedRunAway; }
        }

        public EventReference PurifiedRunAway
        {
            get { return purifiedRunAway; }
        }

        public bool EnableVanish
        {
            get { return enableVanish; }
        }

        public EventReference Vanish
        {
            get { return vanish; }
        }

        /// <summary>
        /// Plays enemyAttack directly, without reading enableEnemyAttack or the attack delay,
        /// whenever the method or its inspector button is used.
        /// </summary>
        [Button]
        public void PlayEnemyAttackSFX()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemyAttack);
        }
    }

    /// <summary>
    /// PlayerSpriteControl reads ReceivingCorruption through the character asset when the player
    /// takes corruption.
    /// </summary>
    public class SFXData : ScriptableObject
    {
        [Header("Common SFX")]
        [SerializeField] private EventReference receivingPurify = default;
        [SerializeField] private EventReference receivingCorruption = default;

        public EventReference ReceivingPurify
        {
            get { return receivingPurify; }
        }

        public EventReference ReceivingCorruption
        {
            get { return receivingCorruption; }
        }
    }
}
