/*
 * A data asset, created from the Data/Battle/Effects menu, that stores effect assets in serialized
 * fields and exposes each through a read-only property of the same type. Unlike EffectsList, it
 * has no collection and no name lookup, so each asset is reached only through its own property.
 * Adding an effect means adding both a field and a property here. Header attributes only group the
 * fields in the Inspector and do not change behavior.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(menuName = "Data/Battle/Effects/PlayerEffectsList", fileName = "PlayerEffectsList")]
    public class PlayerEffectsList : ScriptableObject
    {
        [Header("On Start Turn Effects")]
        [SerializeField] private FrenzyEffect frenzyNextTurnEffect;
        [SerializeField] private HurricaneNextTurnEffect hurricaneNextTurnEffect;
        [SerializeField] private BloodySolsticeNextTurnEffect bloodySolsticeNextTurnEffect;
        [SerializeField] private ConcentrationEffect concentrationEffect;

        [Header("End Turn Decrease Effects")]
        [SerializeField] private SilencedEffect silencedEffect;
        [SerializeField] private ParalyzeEffect paralyzeEffect;
        [SerializeField] private PlayerBoostEffect playerBoostEffect;
        /// <summary>
        /// Typed as the base Effect, so the Inspector accepts any effect asset here, unlike
        /// neighbouring fields that require a specific subclass. The same holds for every other
        /// field declared as plain Effect in this class.
        /// </summary>
        [SerializeField] private Effect stunnedEffect;
        [SerializeField] private IridescentLightEffect iridescentLightEffect;
        
        [Header("Dice Drawn Effects")]
        [SerializeField] private DazedEffect dazedEffect;
        [SerializeField] private SuperpositionedEffect superpositionedEffect;
        [SerializeField] private CorruptedConvertEffect corruptedConvertEffect;
        [SerializeField] private CorruptedKnowledgeEffect corruptedKnowledgeEffect;

        [Header("On End Turn Remove")]
        [SerializeField] private InspiredEffect inspiredEffect;
        [SerializeField] private DecreaseEmpowerEffect decreaseEmpowerEffect;
        [SerializeField] private ApexInstinctEffect apexInstinctEffect;
        [SerializeField] private Effect indigoSoulEffect;
        [SerializeField] private FrenzyActiveEffect frenzyActiveEffect;
        [SerializeField] private OnDiceRerollEffect rollingStarsEffect;
        [SerializeField] private HurricaneActiveEffect hurricaneActiveEffect;
        [SerializeField] private GlimmeringBreezeEffect glimmeringBreezeEffect;
        [SerializeField] private Effect innerWarmthEffect;
        [SerializeField] private BloodySolsticeActiveEffect bloodySolsticeActiveEffect;
        
        [Header("On End Turn")]
        [SerializeField] private ForcefulStreamEffect forcefulStreamEffect;
        [SerializeField] private SunkenCurseEffect sunkenCurseEffect;
        [SerializeField] private FlammableChakramEffect flammableChakramEffect;
        
        [Header("On Corrupt Effects")]
        [SerializeField] private NegativeFieldEffect negativeFieldEffect;
        
        [Header("Runes")]
        [SerializeField] private ReefSongEffect reefSongEffect;
        
        [Header("On Light Shield Effects")]
        [SerializeField] private ChargedBodyEffect chargedBodyEffect;
        
        [Header("Other")]
        [SerializeField] private AstralReboundEffect astralReboundEffect;

        [Header("Anomaly Level")]
        [SerializeField] private EveryXActionsCorruptActionEffect anomalyLevelNineEffect;
        [SerializeField] private EveryXActionsCorruptActionEffect anomalyLevelTenEffect;
        [SerializeField] private EveryXActionsCorruptActionEffect anomalyLevelElevenEffect;

        [Header("Moonie Effects")]
        [SerializeField] private Effect researchEffect;
        /// <summary>
        /// moonlightEffect and favorableWindsEffect share OnDiceCastedAuraEffect with each other
        /// and with EffectsList's scarletSigilEffect, so assets of one class can be assigned to
        /// several unrelated slots.
        /// </summary>
        [SerializeField] private OnDiceCastedAuraEffect moonlightEffect;
        
        [Header("Hevelius Link Effects")]
        [SerializeField] private HeveliusHeveliusLinkEffect thornHeveliusLinkEffect;
        [SerializeField] private HeveliusHeveliusLinkEffect skinHeveliusLinkEffect;
        [SerializeField] private HeveliusHeveliusLinkEffect boostHeveliusLinkEffect;
        [SerializeField] private HeveliusHeveliusLinkEffect empowerHeveliusLinkEffect;
        
        [Header("Austra Effects")]
        [SerializeField] private Effect brillianceEffect;
        [SerializeField] private Effect doubtDispellerEffect;
        [SerializeField] private CriticalEffect criticalEffect;
        [SerializeField] private FierceSquallEffect fierceSquallEffect;
        [SerializeField] private Effect eolicDivinationEffect;
        [SerializeField] private ChargingAntennasEffect chargingAntennasEffect;
        [SerializeField] private SkyPiercerEffect skyPiercerEffect;
        [SerializeField] private ResonantBuzzEffect resonantBuzzEffect;
        [SerializeField] private Effect autoDodgeEffect;
        [SerializeField] private OnDiceCastedAuraEffect favorableWindsEffect;

        /// <summary>
        /// The blank line after this Header does not matter, because the attribute still applies to
        /// the next field, soulHeat.
        /// </summary>
        [Header("Sothis Effects")]
        
        [SerializeField] private SoulHeat soulHeat;
        [SerializeField] private SandsOfTimeEffect sandsOfTimeEffect;
        [SerializeField] private ChantingEffect chantingEffect;
        [SerializeField] private FireBreathEffect fireBreathEffect;
        [SerializeField] private HourglassMirageEffect hourglassMirageEffect;
        [SerializeField] private SoulStigmaEffect soulStigmaEffect;
        [SerializeField] private Effect distortionHieroglyph;
        
        [Header("Orion Effects")]
        [SerializeField] private AstriumEffect astriumEffect;
        [SerializeField] private Effect vowReinforcementEffect;
        [SerializeField] private Effect shootingStarEnhanceEffect;
        [SerializeField] private CatalystEffect catalystEffect;
        
        /// <summary>
        /// Each property only returns its field, so nothing here checks or creates assets. A field
        /// left empty in the Inspector reaches callers as null.
        /// </summary>
        public FrenzyEffect FrenzyNextTurnEffect => frenzyNextTurnEffect;
        public HurricaneNextTurnEffect HurricaneNextTurnEffect => hurricaneNextTurnEffect;
        public BloodySolsticeNextTurnEffect BloodySolsticeNextTurnEffect => bloodySolsticeNextTurnEffect;
        public ConcentrationEffect ConcentrationEffect => concentrationEffect;
        public SilencedEffect SilencedEffect => silencedEffect;
        public ParalyzeEffect ParalyzeEffect => paralyzeEffect;
        public PlayerBoostEffect PlayerBoostEffect => playerBoostEffect;
        public Effect StunnedEffect => stunnedEffect;
        public IridescentLightEffect IridescentLightEffect => iridescentLightEffect;
        
        public DazedEffect DazedEffect => dazedEffect;
        public SuperpositionedEffect SuperpositionedEffect => superpositionedEffect;
        public CorruptedConvertEffect CorruptedConvertEffect => corruptedConvertEffect;
        public CorruptedKnowledgeEffect CorruptedKnowledgeEffect => corruptedKnowledgeEffect;
        
        public InspiredEffect InspiredEffect => inspiredEffect; 
        public DecreaseEmpowerEffect DecreaseEmpowerEffect => decreaseEmpowerEffect; 
        public ApexInstinctEffect ApexInstinctEffect => apexInstinctEffect; 
        public Effect IndigoSoulEffect => indigoSoulEffect; 
        public FrenzyActiveEffect FrenzyActiveEffect => frenzyActiveEffect; 
        public OnDiceRerollEffect RollingStarsEffect => rollingStarsEffect; 
        public HurricaneActiveEffect HurricaneActiveEffect => hurricaneActiveEffect; 
        public GlimmeringBreezeEffect GlimmeringBreezeEffect => glimmeringBreezeEffect;
        public Effect InnerWarmthEffect => innerWarmthEffect;
        public BloodySolsticeActiveEffect BloodySolsticeActiveEffect => bloodySolsticeActiveEffect;
        
        public ForcefulStreamEffect ForcefulStreamEffect => forcefulStreamEffect; 
        public SunkenCurseEffect SunkenCurseEffect => sunkenCurseEffect; 
        public FlammableChakramEffect FlammableChakramEffect => flammableChakramEffect; 
        
        public NegativeFieldEffect NegativeFieldEffect => negativeFieldEffect; 
        
        public ReefSongEffect ReefSongEffect => reefSongEffect; 
        
        public ChargedBodyEffect ChargedBodyEffect => chargedBodyEffect; 
        
        public AstralReboundEffect AstralReboundEffect => astralReboundEffect; 

        public EveryXActionsCorruptActionEffect AnomalyLevelNineEffect => anomalyLevelNineEffect;
        public EveryXActionsCorruptActionEffect AnomalyLevelTenEffect => anomalyLevelTenEffect;
        public EveryXActionsCorruptActionEffect AnomalyLevelElevenEffect => anomalyLevelElevenEffect;

        public Effect ResearchEffect => researchEffect;
        public OnDiceCastedAuraEffect MoonlightEffect => moonlightEffect;
        
        public HeveliusHeveliusLinkEffect ThornHeveliusLinkEffect => thornHeveliusLinkEffect;
        public HeveliusHeveliusLinkEffect SkinHeveliusLinkEffect => skinHeveliusLinkEffect;
        public HeveliusHeveliusLinkEffect BoostHeveliusLinkEffect => boostHeveliusLinkEffect;
        public HeveliusHeveliusLinkEffect EmpowerHeveliusLinkEffect => empowerHeveliusLinkEffect;
        public Effect BrillianceEffect => brillianceEffect;
        public Effect DoubtDispellerEffect => doubtDispellerEffect;
        public CriticalEffect CriticalEffect => criticalEffect;
        public FierceSquallEffect FierceSquallEffect => fierceSquallEffect;
        public Effect EolicDivinationEffect => eolicDivinationEffect;
        public ChargingAntennasEffect ChargingAntennasEffect => chargingAntennasEffect;
        public SkyPiercerEffect SkyPiercerEffect => skyPiercerEffect;
        public ResonantBuzzEffect ResonantBuzzEffect => resonantBuzzEffect;
        public Effect AutoDodgeEffect => autoDodgeEffect;
        public OnDiceCastedAuraEffect FavorableWindsEffect => favorableWindsEffect;

        /// <summary>
        /// The property SoulHeat has the same name as its type, so it reads like the other
        /// properties even though the type does not end in Effect.
        /// </summary>
        public SoulHeat SoulHeat => soulHeat;
        public SandsOfTimeEffect SandsOfTimeEffect => sandsOfTimeEffect;
        public ChantingEffect ChantingEffect => chantingEffect;
        public FireBreathEffect FireBreathEffect => fireBreathEffect;
        public HourglassMirageEffect HourglassMirageEffect => hourglassMirageEffect;
        public SoulStigmaEffect SoulStigmaEffect => soulStigmaEffect;
        public Effect DistortionHieroglyph => distortionHieroglyph;

        public AstriumEffect AstriumEffect => astriumEffect;
        public Effect VowReinforcementEffect => vowReinforcementEffect;
        public Effect ShootingStarEnhanceEffect => shootingStarEnhanceEffect;
        public CatalystEffect CatalystEffect => catalystEffect;
    }
}
