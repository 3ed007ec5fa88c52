/*
 * Holds per-unit presentation and behaviour settings: custom Spine, shadow and light transforms,
 * dialogue, environment prefab, death handling, dice offset, activation effects and achievement
 * links. Each custom value is paired with an enable flag, and other code reads both through the
 * getters. The inspector shows a value only when its flag is set, through NaughtyAttributes
 * ShowIf, but hidden values stay serialized. The class also spawns defeated and activation VFX
 * through the shared VFX handler, raises activation screenshakes, and exposes three empty virtual
 * hooks for subclasses.
 */
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "UnitsMiscData", menuName = "Data/Battle/Units/UnitsMiscData")]
    public class UnitsMiscData : ScriptableObject
    {
        [Header("Positioning")] 
        [SerializeField] private bool enableCustomSpinePosition;
        [SerializeField] [ShowIf("enableCustomSpinePosition")] 
        private Vector3 customSpineGameObjectPosition;
        
        [Header("Reward Positioning: Companions Only")] 
        [HorizontalLine(2f, EColor.Black)]
        [SerializeField] private bool enableCustomCompanionRewardSpinePosition;
        [SerializeField] [ShowIf("enableCustomCompanionRewardSpinePosition")] 
        private Vector3 customCompanionRewardSpineGameObjectPosition;
        /// <summary>
        /// flipXRewardSpineGameObject has no ShowIf, so it is always editable, unlike the custom
        /// reward position.
        /// </summary>
        [SerializeField] private bool flipXRewardSpineGameObject;

        [Header("Scaling")] 
        [HorizontalLine(2f, EColor.Black)]
        [SerializeField] private bool enableCustomSpineScaling;
        [SerializeField] [ShowIf("enableCustomSpineScaling")] 
        private Vector3 customSpineGameObjectScaling;
        
        [Header("Shadow")] 
        [HorizontalLine(2f, EColor.Black)]
        [SerializeField] private bool disableShadowSprite;
        [SerializeField] private bool enableCustomShadowScaling;
        [SerializeField] [ShowIf("enableCustomShadowScaling")] 
        private Vector3 customShadowScaling;
        
        [Header("Light")] 
        [HorizontalLine(2f, EColor.Black)]
        [SerializeField] private bool disableLight;
        /// <summary>
        /// Light position and scale have separate flags, so either can be customized alone;
        /// disableLight is independent of both.
        /// </summary>
        [SerializeField] private bool enableCustomLightPosition;
        [SerializeField] [ShowIf("enableCustomLightPosition")] 
        private Vector3 customLightPosition;
        [SerializeField] private bool enableCustomLightScale;
        [SerializeField] [ShowIf("enableCustomLightScale")] 
        private Vector3 customLightScale;
        
        [Header("DialogueData")] 
        [SerializeField] private bool enableDialogueData;
        [SerializeField] [ShowIf("enableDialogueData")] 
        private DialogueData dialogueData;
        
        [Header("Environment")]
        [Header("Enemies Only")]
        [HorizontalLine(2f, EColor.Black)]
        [SerializeField] private bool enableEnvironmentPrefab;
        [SerializeField] [ShowIf("enableEnvironmentPrefab")] private GameObject environmentPrefab;

        [Header("On Death")] 
        [SerializeField] private bool enableOnBossDefeatedEvent;
        
        /// <summary>
        /// The fatal-damage event field shows only with its flag; onReceiveFatalDamageDefeatMinions
        /// is a separate, always-visible flag.
        /// </summary>
        [SerializeField] private bool enableOnReceiveFatalDamageVoidEvent;
        [SerializeField] [ShowIf("enableOnReceiveFatalDamageVoidEvent")]
        private VoidEvent onReceiveFatalDamage;
        [SerializeField] private bool onReceiveFatalDamageDefeatMinions;
        
        [SerializeField] bool disableSkeletonDisablingAfterVanishing;
        
        /// <summary>
        /// The chosen value is stored in defeatedVFXType; SENTINEL is exposed through
        /// IsDefeatedVFXSentinel, and CUSTOM reveals the defeatedVFX field in the inspector.
        /// </summary>
        public enum DefeatedVFXType { NORMAL, BOSS, SENTINEL, CUSTOM, NONE }
        [SerializeField] private DefeatedVFXType defeatedVFXType;
        /// <summary>
        /// ShowIf names the private isDefeatedVFXCustom property by string, so renaming that
        /// property breaks this field's visibility condition.
        /// </summary>
        [SerializeField] [ShowIf("isDefeatedVFXCustom")] private GameObject defeatedVFX;
        /// <summary>
        /// Each defeat tuning value (mix duration, shake amount, purify-animation delay) is paired
        /// with its own enable flag and stays hidden until that flag is set.
        /// </summary>
        [SerializeField] private bool enableCustomDefeatedSpineAnimationDefaultMixDuration;
        [SerializeField] [ShowIf("enableCustomDefeatedSpineAnimationDefaultMixDuration")]
        private float customDefeatedSpineAnimationDefaultMixDuration;
        
        [SerializeField] private bool enableCustomDefeatShakeAmount;
        [SerializeField] [ShowIf("enableCustomDefeatShakeAmount")]
        private float customDefeatShakeAmount;
        
        [SerializeField] private bool enableDelayBeforeBeingPurifiedAnimation;
        [SerializeField] [ShowIf("enableDelayBeforeBeingPurifiedAnimation")] 
        private float delayBeforeBeingPurifiedAnimation;

        [Header("Dice Positioning")]
        [SerializeField] private bool enableDiceHeightAdjustment;
        [SerializeField] [ShowIf("enableDiceHeightAdjustment")]
        private float diceHeightAdjustment;
        
        //Activation
        [Header("Activation")]
        //VFX
        [SerializeField] private bool enableActivationVFX;
        /// <summary>
        /// These settings feed SpawnActivationVFX; the delay value appears only once its own delay
        /// flag is set.
        /// </summary>
        [SerializeField] [ShowIf("enableActivationVFX")]
        private GameObject activationVFX;
        [SerializeField] [ShowIf("enableActivationVFX")]
        private bool enableActivationVFXDelay;
        [SerializeField] [ShowIf("enableActivationVFXDelay")]
        private float activationVFXDelay;
        
        //Screenshake
        [SerializeField] private bool enableActivationScreenshake;
        /// <summary>
        /// These settings feed CheckActivationScreenshake; without the custom flag, the default
        /// power and duration constants below are used.
        /// </summary>
        [SerializeField] [ShowIf("enableActivationScreenshake")]
        private bool enableActivationScreenshakeDelay;
        [SerializeField] [ShowIf("enableActivationScreenshakeDelay")]
        private float activationScreenshakeDelay;
        [SerializeField] [ShowIf("enableActivationScreenshake")]
        private bool enableActivationScreenshakeCustomPowerAndDuration;
        [SerializeField] [ShowIf("enableActivationScreenshakeCustomPowerAndDuration")]
        private float activationScreenshakeCustomPower;
        [SerializeField] [ShowIf("enableActivationScreenshakeCustomPowerAndDuration")]
        private float activationScreenshakeCustomDuration;
        
        /// <summary>
        /// Defaults used by PlayScreenshake: power 0.1 and duration 0.3, passed to the event in
        /// that order.
        /// </summary>
        private const float activationScreenshakeDefaultPower = .1f;
        private const float activationScreenshakeDefaultDuration = .3f;

        //Start of battle screen vfx
        [Header("Start of Battle")]
        [SerializeField] private bool enableStartOfBattleVFX;
        [SerializeField] [ShowIf("enableStartOfBattleVFX")]
        private GameObject startOfBattleVFX;
        
        //On Purify Effects
        [Header("Effects Events")] [SerializeField]
        private bool enableCustomOnPurifyEffects;
        /// <summary>
        /// These two flags sit beside the virtual hooks CustomOnPurifyEffects and
        /// OnBeforeDrawDicePhaseEffects; this class only stores them and never calls the hooks
        /// itself.
        /// </summary>
        [SerializeField] private bool enableCustomOnBeforeDrawDicePhaseEffects;

        //Achievements
        [Header("Achievements")]
        [SerializeField] private bool enableDefeatEnemyAchievementData;
        [SerializeField] [ShowIf("enableDefeatEnemyAchievementData")]
        private AchievementData defeatEnemyAchievementData;

        /// <summary>
        /// A plain flag with no paired achievement asset in this class.
        /// </summary>
        [SerializeField] private bool enableStellarHasteAchievementDataCheck;

        [SerializeField] private bool enableIfIHadFailedAchievementData;
        [SerializeField] [ShowIf("enableIfIHadFailedAchievementData")]
        private AchievementData ifIHadFailedAchievementData;

        /// <summary>
        /// Every getter returns its flag or value unchanged; none of them consults an enable flag.
        /// </summary>
        public bool EnableCustomSpinePosition => enableCustomSpinePosition;
        public Vector3 CustomSpineGameObjectPosition => customSpineGameObjectPosition;
        public bool EnableCustomCompanionRewardSpinePosition => enableCustomCompanionRewardSpinePosition;
        public Vector3 CustomCompanionRewardSpineGameObjectPosition => customCompanionRewardSpineGameObjectPosition;
        public bool FlipXRewardSpineGameObject => flipXRewardSpineGameObject;
        public bool EnableCustomSpineScaling => enableCustomSpineScaling;
        public Vector3 CustomSpineGameObjectScaling => customSpineGameObjectScaling;
        public bool DisableShadowSprite => disableShadowSprite;
        public bool EnableCustomShadowScaling => enableCustomShadowScaling;
        public Vector3 CustomShadowScaling => customShadowScaling;
        public bool DisableLight => disableLight;
        public bool EnableCustomLightPosition => enableCustomLightPosition;
        public Vector3  CustomLightLightPosition => customLightPosition;
        public bool EnableCustomLightScale => enableCustomLightScale;
        public Vector3 CustomLightScale => customLightScale;
        public bool EnableDialogueData => enableDialogueData;
        public DialogueData DialogueData => dialogueData;
        public bool EnableEnvironmentPrefab => enableEnvironmentPrefab;
        public GameObject EnvironmentPrefab =>  environmentPrefab;
        
        public bool EnableOnBossDefeatedEvent => enableOnBossDefeatedEvent;
        public bool EnableOnReceiveFatalDamageVoidEvent => enableOnReceiveFatalDamageVoidEvent;
        public VoidEvent OnReceiveFatalDamage => onReceiveFatalDamage;
        public bool OnReceiveFatalDamageDefeatMinions => onReceiveFatalDamageDefeatMinions;
        
        public bool DisableSkeletonDisablingAfterVanishing => disableSkeletonDisablingAfterVanishing;
        
        /// <summary>
        /// Used both as the ShowIf condition for defeatedVFX and by SpawnDefeatedVFX.
        /// </summary>
        private bool isDefeatedVFXCustom => defeatedVFXType == DefeatedVFXType.CUSTOM;
        public bool IsDefeatedVFXSentinel => defeatedVFXType == DefeatedVFXType.SENTINEL;
        
        public bool EnableCustomDefeatedSpineAnimationDefaultMixDuration => enableCustomDefeatedSpineAnimationDefaultMixDuration;
        public float CustomDefeatedSpineAnimationDefaultMixDuration => customDefeatedSpineAnimationDefaultMixDuration;
        public bool EnableCustomDefeatShakeAmount => enableCustomDefeatShakeAmount;
        public float CustomDefeatShakeAmount => customDefeatShakeAmount;
        public bool EnableDelayBeforeBeingPurifiedAnimation => enableDelayBeforeBeingPurifiedAnimation;
        public float DelayBeforeBeingPurifiedAnimation => delayBeforeBeingPurifiedAnimation;
        public bool EnableDiceHeightAdjustment => enableDiceHeightAdjustment;
        public float DiceHeightAdjustment => diceHeightAdjustment;
        public bool EnableStartOfBattleVFX => enableStartOfBattleVFX;
        public GameObject StartOfBattleVFX => startOfBattleVFX;
        public bool EnableCustomOnPurifyEffects => enableCustomOnPurifyEffects;
        public bool EnableCustomOnBeforeDrawDicePhaseEffects => enableCustomOnBeforeDrawDicePhaseEffects;
        public bool EnableDefeatEnemyAchievementData => enableDefeatEnemyAchievementData;
        public AchievementData DefeatEnemyAchievementData => defeatEnemyAchievementData;
        public bool EnableStellarHasteAchievementDataCheck => enableStellarHasteAchievementDataCheck;
        public bool EnableIfIHadFailedAchievementData => enableIfIHadFailedAchievementData;
        public AchievementData IfIHadFailedAchievementData => ifIHadFailedAchievementData;
        
        /// <summary>
        /// These hooks are empty by default, so a unit without special behaviour does nothing;
        /// subclasses override the ones they need, as UnitsMiscDataCorruptedSothis does for two of
        /// them.
        /// </summary>
        public virtual void OnBeforeDrawDicePhaseEffects() { }
        public virtual void OnEndOfAllTurns() { }
        public virtual void CustomOnPurifyEffects() { }

        /// <summary>
        /// Returns early when VFX are disabled or the type is NONE. NORMAL and BOSS spawn
        /// defeatedVFXPrefab and initialize its EnemyDefeatedVFX, passing true only for BOSS.
        /// SENTINEL and CUSTOM pick the sentinel prefab or this asset's defeatedVFX and spawn it
        /// without initialization.
        /// </summary>
        public void SpawnDefeatedVFX(Vector3 position, GameObject defeatedVFXPrefab, GameObject corruptedSentinelDefeatedVFXPrefab)
        {
            if (!ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled())return;

            GameObject defeatedVFXReference = null;
           
            if (defeatedVFXType == DefeatedVFXType.NONE)
            {
                return;
            }
            
            if(defeatedVFXType == DefeatedVFXType.NORMAL || defeatedVFXType == DefeatedVFXType.BOSS)
            {
                var defeatedVFXGo = ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(defeatedVFXPrefab, position, 10f);
                // Precondition: the defeated prefab passed by the caller must carry an
                // EnemyDefeatedVFX component.
                var enemyDefeatedVFX = defeatedVFXGo.GetComponent<EnemyDefeatedVFX>();
                enemyDefeatedVFX.Initialize(defeatedVFXType == DefeatedVFXType.BOSS);
                
                return;
            }
            
            // Only SENTINEL or CUSTOM reach this point; the object returned by GetVFX is not kept,
            // unlike in the NORMAL/BOSS branch.
            if (IsDefeatedVFXSentinel)
            {
                defeatedVFXReference = corruptedSentinelDefeatedVFXPrefab;
            }
            else if (isDefeatedVFXCustom)
            {
                defeatedVFXReference = defeatedVFX;
            }

            ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(defeatedVFXReference, position, 10f);
        }

        
        /// <summary>
        /// Activation VFX go through the shared SpawnVFX path with this asset's activation flag,
        /// delay flag, delay and prefab.
        /// </summary>
        public void SpawnActivationVFX(Vector3 position)
        {
            SpawnVFX(position, enableActivationVFX, enableActivationVFXDelay, activationVFXDelay, activationVFX);
        }

        /// <summary>
        /// Returns when the flag is off or VFX are disabled. A ScriptableObject cannot start
        /// coroutines, so a delayed spawn is scheduled on the CoroutineHandler singleton; the
        /// VFX-enabled check happens at call time, not when the delay ends.
        /// </summary>
        void SpawnVFX(Vector3 position, bool enableVFXBool, bool enableVFXDelayBool, float vfxDelay, GameObject vfxPrefab)
        {
            if (!enableVFXBool || !ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled()) return;

            if (enableVFXDelayBool)
            {
                // The lambda captures position and vfxPrefab, so the delayed spawn uses the values
                // from this call.
                InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, vfxDelay, () =>
                {
                    ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(vfxPrefab, position, 10f);
                });
                return;
            }
            
            ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(vfxPrefab, position, 10f);
        }

        /// <summary>
        /// Unlike the VFX paths, screenshake does not check whether VFX are enabled; a delayed
        /// shake is scheduled on the CoroutineHandler singleton, like delayed VFX.
        /// </summary>
        public void CheckActivationScreenshake(FloatFloatEvent OnScreenShake)
        {
            if(enableActivationScreenshake)
            {
                if (enableActivationScreenshakeDelay)
                {
                    InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, activationScreenshakeDelay, () =>
                    {
                        PlayScreenshake(OnScreenShake);
                    });
                }
                else
                {
                    PlayScreenshake(OnScreenShake);
                }
            }
        }

        /// <summary>
        /// The custom pair replaces both defaults together, so power and duration cannot be
        /// overridden separately.
        /// </summary>
        void PlayScreenshake(FloatFloatEvent OnScreenShake)
        {
            if(enableActivationScreenshakeCustomPowerAndDuration)
            {
                OnScreenShake.Raise(activationScreenshakeCustomPower, activationScreenshakeCustomDuration);
            }
            else
            {
                OnScreenShake.Raise(activationScreenshakeDefaultPower, activationScreenshakeDefaultDuration);
            }
        }
    }
}
