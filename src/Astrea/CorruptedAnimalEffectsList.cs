/*
 * Holds inspector-assigned references to the effect assets used by corrupted animals, bosses and
 * related units, and exposes each one through a get-only property. Code can therefore reach a
 * specific effect asset through this one shared asset. There is no logic here: every property
 * returns its serialized field, so an unassigned slot gives null to the caller. The Header
 * attributes only group fields in the Unity inspector and do not decide when any effect runs.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The asset menu entry lets instances of this list be created as project assets, and its slots
    /// are then filled in the inspector.
    /// </summary>
    [CreateAssetMenu(fileName = "CorruptedAnimalEffectsList", menuName = "Data/Battle/Effects/CorruptedAnimalEffectsList")]
    public class CorruptedAnimalEffectsList : ScriptableObject
    {

        /// <summary>
        /// The header names when these effects are meant to act, but nothing in this class enforces
        /// that timing.
        /// </summary>
        [Header("End Turn Decrease Effects")]
        [SerializeField] HiddenEffect hiddenEffect;
        public HiddenEffect HiddenEffect { get { return hiddenEffect; } }
        /// <summary>
        /// The slot is typed as BoostEffect, so a BossLinkBoostEffect asset, which derives from it,
        /// can also be assigned here.
        /// </summary>
        [SerializeField] BoostEffect boostEffect;
        public BoostEffect BoostEffect { get { return boostEffect; } }

        [Header("On Start Turn Effects")]
        [SerializeField] private DecayEffect decayEffect;
        [SerializeField] private CorruptedRepairEffect corruptedRepairEffect;
        public DecayEffect DecayEffect { get { return decayEffect; } }
        public CorruptedRepairEffect CorruptedRepairEffect { get { return corruptedRepairEffect; } }

        [Header("On End Turn Effects")]
        [SerializeField] private RealityDisruptionEffect realityDisruptionEffect;
        [SerializeField] private FabricateSentinelsEffect fabricateSentinelsEffect;
        [SerializeField] private DeclineEffect declineEffect;
        [SerializeField] private GrimAwakeningEffect grimAwakeningEffect;
        public RealityDisruptionEffect RealityDisruptionEffect { get { return realityDisruptionEffect; } }
        public FabricateSentinelsEffect FabricateSentinelsEffect { get { return fabricateSentinelsEffect; } }
        public DeclineEffect DeclineEffect { get { return declineEffect; } }
        public GrimAwakeningEffect GrimAwakeningEffect { get { return grimAwakeningEffect; } }

        [Header("On Corrupt Effects")]
        [SerializeField] private CalmEffect calmEffect;
        [SerializeField] private CorruptedCriticalEffect corruptedCriticalEffect;
        public CalmEffect CalmEffect { get { return calmEffect; } }
        public CorruptedCriticalEffect CorruptedCriticalEffect { get { return corruptedCriticalEffect; } }

        [Header("On Purify Effects")]
        [SerializeField] private VengefulStabEffect vengefulStabEffect;
        /// <summary>
        /// Three slots share the VengefulStabEffect type: this one, vengefulStabEffect and
        /// saiphsHelp. They can each hold a separate asset of that class with its own inspector
        /// settings, and callers tell them apart by property name.
        /// </summary>
        [SerializeField] private VengefulStabEffect uncontrollableMeissaEffect;
        [SerializeField] private UnpredictableEffect unpredictableEffect;
        [SerializeField] private AphoticInstinctEffect aphoticInstinctEffect;
        [SerializeField] private CorruptedRiposteEffect corruptedRiposteEffect;
        [SerializeField] private CorruptedDodgeEffect corruptedDodgeEffect;
        [SerializeField] private VortexBubbleEffect vortexBubbleEffect;
        public VengefulStabEffect VengefulStabEffect { get { return vengefulStabEffect; } }
        public VengefulStabEffect UncontrollableMeissaEffect { get { return uncontrollableMeissaEffect; } }
        public UnpredictableEffect UnpredictableEffect { get { return unpredictableEffect; } }
        public AphoticInstinctEffect AphoticInstinctEffect { get { return aphoticInstinctEffect; } }
        public CorruptedRiposteEffect CorruptedRiposteEffect { get { return corruptedRiposteEffect; } }
        public CorruptedDodgeEffect CorruptedDodgeEffect { get { return corruptedDodgeEffect; } }
        public VortexBubbleEffect VortexBubbleEffect { get { return vortexBubbleEffect; } }

        [Header("On Purged")]
        [SerializeField] private AreaPurifyCorruptEffect deathBombEffect;
        [SerializeField] private AreaPurifyCorruptEffect waveEffect;
        [SerializeField] private OnPurgedActivateActionEffect cursedSpiritEffect;
        [SerializeField] private OnPurgedActivateActionEffect blightedSoulEffect;
        [SerializeField] private OnPurgedActivateActionEffect cursedBubbleEffect;
        public AreaPurifyCorruptEffect DeathBombEffect { get { return deathBombEffect; } }
        public AreaPurifyCorruptEffect WaveEffect { get { return waveEffect; } }
        public OnPurgedActivateActionEffect CursedSpiritEffect { get { return cursedSpiritEffect; } }
        public OnPurgedActivateActionEffect BlightedSoulEffect { get { return blightedSoulEffect; } }
        public OnPurgedActivateActionEffect CursedBubbleEffect { get { return cursedBubbleEffect; } }

        [Header("Damage")]
        [SerializeField] private OutbreakEffect outbreakEffect;
        public OutbreakEffect OutbreakEffect { get { return outbreakEffect; } }

        [Header("Activation")]
        [SerializeField] private FreezeEnemyEffect freezeEnemyEffect;
        [SerializeField] private HatchingChrysalisEffect hatchingChrysalisEffect;
        public FreezeEnemyEffect FreezeEnemyEffect { get { return freezeEnemyEffect; } }
        public HatchingChrysalisEffect HatchingChrysalisEffect { get { return hatchingChrysalisEffect; } }

        [Header("Always Active Effects")]
        [SerializeField] private ObscureEffect obscureEffect;
        /// <summary>
        /// Typed as the base Effect class, so any Effect-derived asset fits here, but callers see
        /// only the members Effect exposes.
        /// </summary>
        [SerializeField] private Effect ambush;
        public ObscureEffect ObscureEffect { get { return obscureEffect; } }
        public Effect Ambush { get { return ambush; } }

        [Header("On Reroll")]
        [SerializeField] private OnDiceRerollEffect bladesOfPainEffect;
        public OnDiceRerollEffect BladesOfPainEffect { get { return bladesOfPainEffect; } }

        [Header("On Rune Used")]
        [SerializeField] private EldritchInfluenceEffect eldritchInfluenceEffect;
        [SerializeField] private VengefulStabEffect saiphsHelp;
        public EldritchInfluenceEffect EldritchInfluenceEffect { get { return eldritchInfluenceEffect; } }
        public VengefulStabEffect SaiphsHelp { get { return saiphsHelp; } }

        [Header("On Specific Dice Casted")]
        [SerializeField] private NecroticPresenceEffect necroticPresenceEffect;
        /// <summary>
        /// This slot uses the generic OnDiceCastedAuraEffect type, while its two neighbours have
        /// dedicated classes.
        /// </summary>
        [SerializeField] private OnDiceCastedAuraEffect corruptedMoonlightEffect;
        [SerializeField] private CursedSandsEffect cursedSandsEffect;
        public NecroticPresenceEffect NecroticPresenceEffect { get { return necroticPresenceEffect; } }
        public OnDiceCastedAuraEffect CorruptedMoonlightEffect { get { return corruptedMoonlightEffect; } }
        public CursedSandsEffect CursedSandsEffect { get { return cursedSandsEffect; } }

        [Header("On Dice Use")]
        [SerializeField] private DiceGorgerEffect diceGorgerEffect;
        public DiceGorgerEffect DiceGorgerEffect { get { return diceGorgerEffect; } }

        [Header("Doomed Astronomer Effects")]
        [SerializeField] private EldritchConnectionEffect eldritchConnectionEffect;
        public EldritchConnectionEffect EldritchConnectionEffect { get { return eldritchConnectionEffect; } }

        [Header("Boss Link Effects")]
        [SerializeField] private CorruptionSourceCorruptionLinkEffect thornCorruptionSourceLinkEffect;
        [SerializeField] private CorruptionLinkEffect thornLinkEffect;
        [SerializeField] private CorruptionSourceCorruptionLinkEffect skinCorruptionSourceLinkEffect;
        [SerializeField] private CorruptionLinkEffect skinLinkEffect;
        [SerializeField] private CorruptionSourceCorruptionLinkEffect boostCorruptionSourceLinkEffect;
        [SerializeField] private CorruptionLinkEffect boostLinkEffect;
        [SerializeField] private CorruptionSourceCorruptionLinkEffect hiddenCorruptionSourceLinkEffect;
        [SerializeField] private CorruptionLinkEffect hiddenLinkEffect;
        /// <summary>
        /// Like ambush, this slot is typed as plain Effect, unlike the paralyzing and silencing
        /// auras, which have dedicated types.
        /// </summary>
        [SerializeField] private Effect stunningAuraEffect;
        [SerializeField] private ParalyzingAuraEffect paralyzingAuraEffect;
        [SerializeField] private SilencingAuraEffect silencingAuraEffect;

        public CorruptionSourceCorruptionLinkEffect ThornCorruptionSourceLinkEffect { get { return thornCorruptionSourceLinkEffect; } }
        public CorruptionLinkEffect ThornLinkEffect { get { return thornLinkEffect; } }
        public CorruptionSourceCorruptionLinkEffect SkinCorruptionSourceLinkEffect { get { return skinCorruptionSourceLinkEffect; } }
        public CorruptionLinkEffect SkinLinkEffect { get { return skinLinkEffect; } }
        public CorruptionSourceCorruptionLinkEffect BoostCorruptionSourceLinkEffect { get { return boostCorruptionSourceLinkEffect; } }
        public CorruptionLinkEffect BoostLinkEffect { get { return boostLinkEffect; } }
        public CorruptionSourceCorruptionLinkEffect HiddenCorruptionSourceLinkEffect { get { return hiddenCorruptionSourceLinkEffect; } }
        public CorruptionLinkEffect HiddenLinkEffect { get { return hiddenLinkEffect; } }
        public Effect StunningAuraEffect { get { return stunningAuraEffect; } }
        public ParalyzingAuraEffect ParalyzingAuraEffect { get { return paralyzingAuraEffect; } }
        public SilencingAuraEffect SilencingAuraEffect { get { return silencingAuraEffect; } }

        [Header("Corrupted Moonie")]
        [SerializeField] private CorruptedConvertEffect duskyConversion;
        public CorruptedConvertEffect DuskyConversion { get { return duskyConversion; } }

        [Header("Corrupted Cellarius")]
        [SerializeField] private DeepnessPresenceEffect deepnessPresenceEffect;
        public DeepnessPresenceEffect DeepnessPresenceEffect { get { return deepnessPresenceEffect; } }

        [Header("Corrupted Orion")]
        [SerializeField] private DismalCycleEffect dismalCycleEffect;
        public DismalCycleEffect DismalCycleEffect { get { return dismalCycleEffect; } }

        [Header("Astrea")]
        [SerializeField] private OmniSoulEffect omniSoulEffect;
        [SerializeField] private CollapsedSunEffect collapsedSunEffect;
        [SerializeField] private SingularityGoddessEffect singularityGoddessEffect;
        /// <summary>
        /// Crimson solstice uses the generic EveryXActionsCorruptActionEffect type, whereas crimson
        /// equinox has its own class.
        /// </summary>
        [SerializeField] private EveryXActionsCorruptActionEffect crimsonSolsticeEffect;
        [SerializeField] private CrimsonEquinoxEffect crimsonEquinoxEffect;
        /// <summary>
        /// All properties are get-only, so these references change only through the serialized
        /// fields, either in the inspector or by Unity deserialization.
        /// </summary>
        public OmniSoulEffect OmniSoulEffect { get { return omniSoulEffect; } }
        public CollapsedSunEffect CollapsedSunEffect { get { return collapsedSunEffect; } }
        public SingularityGoddessEffect SingularityGoddessEffect { get { return singularityGoddessEffect; } }
        public EveryXActionsCorruptActionEffect CrimsonSolsticeEffect { get { return crimsonSolsticeEffect; } }
        public CrimsonEquinoxEffect CrimsonEquinoxEffect { get { return crimsonEquinoxEffect; } }
    }
}
