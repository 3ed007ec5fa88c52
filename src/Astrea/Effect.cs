/*
 * Base for battle effects. It holds inspector data for an effect's icon, colour, localization
 * keys, sound events and VFX modes, and exposes virtual hooks that subclasses override for
 * gaining, increasing, decreasing, activating and removing the effect. Names and descriptions are
 * read from the localization manager by key, with the amount formatted in, or shown as a localized
 * X when no amount is known. InitializeVFX picks a one-shot, looping or combined VFX mode. Looping
 * instances are registered with the VFX handler under the owner and this effect, so
 * RemoveConstantVFX can later switch them off and return them to the pool.
 */
using FMOD.Studio;
using FMODUnity;
using GalreNia.Variables;
using NaughtyAttributes;
using GalreNia;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.SceneManagement;

namespace Astrea
{
    [CreateAssetMenu(fileName = "Effect", menuName = "Data/Battle/Effects/Effect")]
    public class Effect : VFXSpawner
    {
        [Header("Effect Sprite")]
        [HorizontalLine(2, EColor.Black)]
        [ShowAssetPreview]
        public Sprite EffectSprite;
        /// <summary>
        /// When set, the inspector shows EffectColorReference and hides EffectColor; both values
        /// stay in the asset.
        /// </summary>
        [SerializeField] bool enableColorReference;
        [ShowIf("enableColorReference"), AllowNesting] public ColorReference EffectColorReference;
        [HideIf("enableColorReference"), AllowNesting] public Color EffectColor = Color.white;
        public bool ApplyColorToActionIcon;

        /// <summary>
        /// Base of the localization keys: "_N" is appended for the name and "_D" for the
        /// description, unless a custom key is enabled.
        /// </summary>
        [SerializeField] protected string EffectID;

        [SerializeField] string[] effectDifferentConjugationID;

        [SerializeField] protected bool enableCustomEffectDescriptionID;
        [ShowIf("enableCustomEffectDescriptionID"), AllowNesting] [SerializeField] protected string customEffectDescriptionID;

        /// <summary>
        /// Chooses the decrease sentence added after the description; in this class NONE and CUSTOM
        /// add nothing.
        /// </summary>
        [SerializeField] AppendDecreaseEffectDescription appendDecreaseEffectDescription;
        /// <summary>
        /// Switches that added sentence to the decrease-by-half wording.
        /// </summary>
        [SerializeField] bool decreaseByHalfEffectDescription;

        /// <summary>
        /// Despite its name, this replaces the key used by GetEffectName, not the description key.
        /// </summary>
        [SerializeField] bool enableCustomActionIDNameForDescription;
        [ShowIf("enableCustomActionIDNameForDescription")]
        [SerializeField] string customActionIDNameForDescription;

        [Header("Effect Value")]
        [SerializeField] int maxEffectAmount;
        [SerializeField] protected bool hideEffectValue;

        [Header("Hollow Skin and Protection")]
        [SerializeField] ProtectionHollowSkinEnum negatableByEffectEnum;

        [Header("Tags")]
        [SerializeField] Effect[] extraEffects;
        [SerializeField] Tag[] tags;
        [SerializeField] ActionFaceForDescription[] actionFaceForDescriptions;

        [Header("SFX")]
        [SerializeField] bool enableGainEffectSFX;
        [ShowIf("enableGainEffectSFX")]
        [SerializeField] EventReference gainEffectSFX;
        [SerializeField] bool disableGainEffectSFX;
        [SerializeField] bool enableEffectActivationSFX;
        [ShowIf("enableEffectActivationSFX")]
        [SerializeField] EventReference effectActivationSFX;
        [SerializeField] bool enableSecondEffectActivationSFX;
        [ShowIf("enableSecondEffectActivationSFX")]
        [SerializeField] EventReference secondEffectActivationSFX;

        [SerializeField] bool enableLoopableSFX;
        [ShowIf("enableLoopableSFX")]
        [SerializeField] EventReference loopableSFX;
        /// <summary>
        /// Handle of the running loop sound. PlayLoopableSFX writes it and StopSFX stops it, so
        /// each Effect object tracks one loop at a time.
        /// </summary>
        EventInstance loopableEventInstance;

        [Header("Initialize VFX Spawn")]
        [SerializeField] bool initializeVFXSpawn;
        [SerializeField] bool enableInitializedVFXSpawnDelay;
        /// <summary>
        /// This delay also applies to PlayGainEffectSFX, so the gain sound stays in step with the
        /// delayed spawn.
        /// </summary>
        [ShowIf("enableInitializedVFXSpawnDelay")] [SerializeField] float initializedVFXSpawnDelay;
        /// <summary>
        /// When true, the delay is skipped while the game is in its initialize-battle state.
        /// </summary>
        [ShowIf("enableInitializedVFXSpawnDelay")] [SerializeField] bool ignoreInitializedVFXSpawnDelayOnInitializeGameState;
        [SerializeField] bool effectIncreasedUseInitializeSpawnVFX;

        [Header("Initialize VFX Spawn and VFX Looping")]
        [SerializeField] bool initializeVFXSpawnAndVFXLoopingStoreOnRemoval;

        [Header("Initialize VFX Spawn Looping")]
        [SerializeField] bool initializeVFXSpawnLoopingAndStoreOnRemoval;
        [SerializeField] bool enableLoopingVFXSpawnDelay;
        [ShowIf("enableLoopingVFXSpawnDelay")] [SerializeField] float loopingVFXSpawnDelay;

        [Header("Mods")]
        [SerializeField] bool showOnModSentinelEffectsList;

        [Header("Debug")]
        [SerializeField] bool mute;
        [System.NonSerialized] protected GameObject constantVFXGameObject;

        public bool EnableColorReference => enableColorReference;
        public string[] EffectDifferentConjugationID => effectDifferentConjugationID;
        public int MaxEffectAmount => maxEffectAmount;
        public bool HideEffectValue => hideEffectValue;
        public ProtectionHollowSkinEnum NegatableByEffectEnum => negatableByEffectEnum;
        public Effect[] ExtraEffects => extraEffects;
        public Tag[] Tags => tags;
        public ActionFaceForDescription[] ActionFaceForDescriptions => actionFaceForDescriptions;
        public bool EnableGainEffectSFX => enableGainEffectSFX;
        public bool DisableGainEffectSFX => disableGainEffectSFX;
        public bool ShowOnModSentinelEffectsList => showOnModSentinelEffectsList;
        public bool Mute => mute;

        /// <summary>
        /// True only when the active scene's build index equals the battle scene index.
        /// </summary>
        protected bool isOnBattleScene => SceneManager.GetActiveScene().buildIndex == GameScenesUtils.BATTLE_SCENE;

        protected LocalizationManager localizationManager => ReferenceSingleton<LocalizationManager>.Instance;

		public virtual string GetEffectName()
        {
			// Example: EffectID "Burn" reads key "Burn_N"; a custom key is used exactly as typed,
			// with no suffix.
			string effectTableName = enableCustomActionIDNameForDescription ? customActionIDNameForDescription : EffectID + "_N";
			return localizationManager.GetLocalizedString(effectTableName);
		}

        public virtual string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string effect;
            
            // Both NO_VALUE and -1 mean the amount is unknown, so the number in the text is shown
            // as X.
            if (amount == EffectsValues.NO_VALUE || amount == -1)
            {
                effect = GetEffectDescriptionWithAmountReplacedWithX(GetLocalizedDescription(), amount, effectOwner);
            }
            else
            {
                effect = GetEffectDescriptionWithAmount(amount, effectOwner);
            }

            return effect + AppendedDescription();
        }

        protected virtual string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            // Only text with a first-argument placeholder is formatted; any other text is returned
            // as read.
            if (localizedDescription.Contains("{0"))
            {
                // The text is fully formatted with a sentinel number, then the sentinel's digits
                // are swapped for X. For example, "Gain {0} Block" becomes "Gain 9999999 Block",
                // then "Gain X Block".
                localizedDescription = Smart.Format(localizedDescription, GetNumberToReplaceWithX());
                localizedDescription = FormattedDescriptionReplacedWithX(localizedDescription);
            }

            return localizedDescription;
        }

        /// <summary>
        /// Sentinel for unknown amounts; any description that contains these digits as literal text
        /// would have them replaced as well.
        /// </summary>
        protected int GetNumberToReplaceWithX() => 9999999;

        /// <summary>
        /// Overloads for multi-argument descriptions: callers pass the sentinel for each unknown
        /// argument and known values for the rest.
        /// </summary>
        protected string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, object firstArgument, object secondArgument)
        {
            localizedDescription = Smart.Format(localizedDescription, firstArgument, secondArgument);
            return FormattedDescriptionReplacedWithX(localizedDescription);
        }

        protected string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, object firstArgument, object secondArgument, object thirdArgument)
        {
            localizedDescription = Smart.Format(localizedDescription, firstArgument, secondArgument, thirdArgument);
            return FormattedDescriptionReplacedWithX(localizedDescription);
        }

        protected string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, object firstArgument, object secondArgument, object thirdArgument, object fourthArgument)
        {
            localizedDescription = Smart.Format(localizedDescription, firstArgument, secondArgument, thirdArgument, fourthArgument);
            return FormattedDescriptionReplacedWithX(localizedDescription);
        }

        protected string FormattedDescriptionReplacedWithX(string localizedDescription)
        {
            // Replace swaps every occurrence, so several unknown arguments all become X.
            return localizedDescription.Replace(GetNumberToReplaceWithX().ToString(), ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedX());
        }

        /// <summary>
        /// The default puts amount into {0}; subclasses override this to pass more arguments or
        /// extra phrases.
        /// </summary>
        protected virtual string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
            => Smart.Format(GetLocalizedDescription(), amount);
        /// <summary>
        /// Public access to the protected, overridable text, so subclass overrides also apply to
        /// outside callers.
        /// </summary>
        public string GetLocalizedDescriptionExternal() => this.GetLocalizedDescription();
        protected virtual string GetLocalizedDescription()
        {
			// A custom key is used exactly as typed, without the "_D" suffix.
			string effectTableName = enableCustomEffectDescriptionID ? customEffectDescriptionID : EffectID + "_D";
			return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(effectTableName);
        }

        protected virtual string AppendedDescription()
        {
            switch (appendDecreaseEffectDescription)
            {
                case AppendDecreaseEffectDescription.ENDOFPLAYERTURN:
                    // Result: a newline, the localized turn phrase, then the decrease text with
                    // its first letter lowercased.
                    return "\n" + DecreaseEffectLocalizedDescription(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAtTheEndOfYourTurn(true));
                case AppendDecreaseEffectDescription.STARTOFYOURTURN:
                    return "\n" + DecreaseEffectLocalizedDescription(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAtTheStartOfYourTurn(true));
            }
            return "";
        }

        protected string DecreaseEffectLocalizedDescription(string initialLocalizedText)
        {
            string effectName;
            if (decreaseByHalfEffectDescription)
            {
                // Half-decrease wording is looked up from this effect alone, with no amount.
                effectName = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDecreaseEffectDecreaseByHalf(this).LowercaseFirst();
            }
            else
            {
                // Standard wording passes this effect and an amount of 1 to the localization
                // manager.
                effectName = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDecreaseEffect(this, 1, false).LowercaseFirst();
            }
            return initialLocalizedText + effectName;
        }

        /// <summary>
        /// Called when the effect is first gained; empty here, so only subclasses give it
        /// behaviour.
        /// </summary>
        public virtual void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        { }

        public void InitializeVFX(GameObject effectOwner, bool gainingEffectVFXAndSFX)
        {
            // The three modes are checked in order, and only the first enabled flag takes effect.
            if (initializeVFXSpawn)
            {
                InitializeVFXSpawn(effectOwner, gainingEffectVFXAndSFX);
            }
            else if (initializeVFXSpawnLoopingAndStoreOnRemoval)
            {
                // Looping mode needs IsVFXEnabled and loops the first VFX; combined mode instead
                // checks IsSecondVFXEnabled and loops the second.
                if (IsVFXEnabled())
                {
                    if (enableLoopingVFXSpawnDelay)
                    {
                        // The delay is captured at call time, so removal before it elapses finds
                        // no holder, and the looping VFX is registered afterwards.
                        InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, loopingVFXSpawnDelay, () => SpawnInitializeVFXLooping(effectOwner, true));
                    }
                    else
                    {
                        SpawnInitializeVFXLooping(effectOwner, true);
                    }
                }
            }
            else if (initializeVFXSpawnAndVFXLoopingStoreOnRemoval)
            {
                // The combined mode's one-shot goes through the same delay rules as
                // initializeVFXSpawn.
                InitializeVFXSpawn(effectOwner, gainingEffectVFXAndSFX);
                
                if (IsSecondVFXEnabled())
                {
                    if (enableLoopingVFXSpawnDelay)
                    {
                        InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, loopingVFXSpawnDelay, () => SpawnInitializeVFXLooping(effectOwner, false));
                    }
                    else
                    {
                        SpawnInitializeVFXLooping(effectOwner, false);
                    }
                }
            }
        }

        void InitializeVFXSpawn(GameObject effectOwner, bool gainingEffectVFXAndSFX)
        {
            if (enableInitializedVFXSpawnDelay)
            {
                // Compares the current state with InitializeBattleState, so effects present at
                // battle setup appear at once.
                if (ignoreInitializedVFXSpawnDelayOnInitializeGameState && ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.InitializeBattleState)
                {
                    SpawnInitializeVFX(effectOwner, gainingEffectVFXAndSFX);
                }
                else
                {
                    InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, initializedVFXSpawnDelay, () => SpawnInitializeVFX(effectOwner, gainingEffectVFXAndSFX));
                }
            }
            else
            {
                SpawnInitializeVFX(effectOwner, gainingEffectVFXAndSFX);
            }
        }
        
        void SpawnInitializeVFX(GameObject effectOwner, bool gainingEffectVFXAndSFX)
        {
            // The flag is captured when a delay starts, so a call made without gain VFX never
            // spawns, even after the delay.
            if (!gainingEffectVFXAndSFX)
                return;
            
            SpawnVFX(GetVFXOwnerPosition(effectOwner));
        }

        void SpawnInitializeVFXLooping(GameObject effectOwner, bool firstVFX)
        {
            GameObject vfxInstance = null;
            
            if (firstVFX)
            {
                vfxInstance = GetVFX(GetVFXOwnerPosition(effectOwner));
            }
            else
            {
                vfxInstance = GetSecondVFX(GetVFXOwnerPosition(effectOwner));
            }

            // Registering under the owner and this effect is what lets RemoveConstantVFX find the
            // instance later.
            ReferenceSingleton<VFXHandler>.Instance.AddToVFXHolders(new VFXHolder(effectOwner, this, vfxInstance));
            vfxInstance.GetComponent<ParticleEmissionController>().SetActive(true);
        }

        public virtual void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        { }

        /// <summary>
        /// Acts only when effectIncreasedUseInitializeSpawnVFX is set, and reuses the one-shot
        /// spawn with no delay.
        /// </summary>
        public void EffectIncreasedSpawnVFX(GameObject effectOwner, bool gainingEffectVFXAndSFX)
        {
            if (effectIncreasedUseInitializeSpawnVFX)
            {
                SpawnInitializeVFX(effectOwner, gainingEffectVFXAndSFX);
            }
        }

        public virtual void EffectDecreased(int effectAmount, GameObject effectOwner)
        { }

        /// <summary>
        /// Activation hooks return -1 unless a subclass overrides them.
        /// </summary>
        public virtual int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            return -1;
        }

        public virtual int OptionalActivateEffect(int effectAmount, GameObject effectOwner)
        {
            return -1;
        }

        public virtual int ActivateEffectWithPurifyAmountAndSource(int effectAmount, GameObject effectOwner, int purifyAmount, GameObject source)
        {
            return -1;
        }

        public virtual int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
        {
            return -1;
        }

        public virtual int ActivateEffectWithSpecificDice(int effectAmount, GameObject effectOwner, Dice dice)
        {
            return -1;
        }

        /// <summary>
        /// Overrides should call base so that any stored looping VFX is released.
        /// </summary>
        public virtual void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            RemoveConstantVFX(effectOwner);
        }

        public virtual void OnRemoveEffectEndOfBattle(int effectAmount, GameObject effectOwner)
        {
            RemoveConstantVFX(effectOwner);
        }

        public void RemoveConstantVFX(GameObject effectOwner)
        {
            // Only the two store-on-removal modes register holders, so every other mode skips the
            // lookup.
            if (initializeVFXSpawnLoopingAndStoreOnRemoval || initializeVFXSpawnAndVFXLoopingStoreOnRemoval)
            {
                var vfxHolder = ReferenceSingleton<VFXHandler>.Instance.GetVFXInstanceFromVFXHoldersAndRemoveItFromList(effectOwner, this);
                // Null when nothing is registered, for example when removal happens before a
                // delayed looping spawn has run.
                if (vfxHolder != null)
                {
                    var vfxInstance = vfxHolder.VFXInstance;
                    // Emission is switched off before the object goes back to the pool; 4 is
                    // passed through to StoreObject.
                    vfxInstance.GetComponent<ParticleEmissionController>().SetActive(false);
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfxInstance, 4);
                }
            }
        }

        public void SpawnEffectSecondVFX(GameObject effectOwner)
        {
            SpawnSecondVFX(GetVFXOwnerPosition(effectOwner));
        }

        [Button]
        public void PlayGainEffectSFX()
        {
            // Plays whether or not enableGainEffectSFX is set; in this class that flag and
            // disableGainEffectSFX are only read through their getters.
            if (enableInitializedVFXSpawnDelay)
            {
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, initializedVFXSpawnDelay, () => ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainEffectSFX));
            }
            else
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainEffectSFX);
            }
        }

        [Button]
        public void PlayEffectActivationSFX()
        {
            if (enableEffectActivationSFX)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(effectActivationSFX);
            }
        }

        [Button]
        public void PlaySecondEffectActivationSFX()
        {
            if (enableSecondEffectActivationSFX)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(secondEffectActivationSFX);
            }
        }

        public void PlayLoopableSFX()
        {
            if (enableLoopableSFX)
            {
                // Passed by ref so the handler can store the new instance in the field that
                // StopSFX later reads.
                ReferenceSingleton<SFXHandler>.Instance.PlayLoopableSFX(ref loopableEventInstance, loopableSFX);
            }
        }

        public void StopSFX()
        {
            // Stops whatever instance the field holds, whether or not enableLoopableSFX is set.
            ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref loopableEventInstance);
        }

        public enum AppendDecreaseEffectDescription
        {
            NONE,
            ENDOFPLAYERTURN,
            STARTOFYOURTURN,
            CUSTOM,
        }
    }
}
