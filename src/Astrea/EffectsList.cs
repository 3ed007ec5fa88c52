/*
 * A data asset, created from the Data/Battle/Effects menu, that holds effect assets in two
 * separate ways. The first is effectsList, which GetEffect searches by normalized name. The second
 * is a set of dedicated fields, each exposed through a read-only property of the same type. The
 * fields and effectsList are filled separately in the Inspector. An effect reached through a
 * property is therefore found by GetEffect only if it was also added to the list. Header
 * attributes only group the fields in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(menuName = "Data/Battle/Effects/EffectsList", fileName = "EffectsList")]
    public class EffectsList : ScriptableObject
    {
        /// <summary>
        /// Public, so any caller can change it at runtime. GetEffect scans it in order and returns
        /// the first match, so a later entry whose name normalizes to the same string is never
        /// returned.
        /// </summary>
        public List<Effect> effectsList = new List<Effect>();
        
        /// <summary>
        /// Several fields share a type, such as thickSkinEffect and rockPlateEffect, or thornEffect
        /// and vorpalPlateEffect. The type alone does not tell which asset a caller gets, so
        /// callers choose by property.
        /// </summary>
        [Header("Defensive Effects")]
        [SerializeField] private ReinforcedEffect reinforcedEffect;
        [SerializeField] private BarrierEffect barrierEffect;
        [SerializeField] private IncorruptibleEffect incorruptibleEffect;
        /// <summary>
        /// Fields typed as the base Effect accept any effect asset in the Inspector. Subtyped
        /// fields accept only assets of their own class.
        /// </summary>
        [SerializeField] private Effect shadowMantleEffect;
        [SerializeField] private LightShieldEffect lightShieldEffect;
        [SerializeField] private RockPlateThickSkinEffect thickSkinEffect;
        [SerializeField] private RockPlateThickSkinEffect rockPlateEffect;
        [SerializeField] private ThornEffect thornEffect;
        [SerializeField] private ThornEffect vorpalPlateEffect;
        [SerializeField] private ProtectionEffect hollowSkinEffect;
        [SerializeField] private ProtectionEffect protectionEffect;
        [SerializeField] private MinimizeEffect minimizeEffect;
        [SerializeField] private CorruptedEnhanceEffect corruptedEnhanceEffect;
        
        [Header("Start of Turn Effects")]
        [SerializeField] private RuinEffect ruinEffect;
        [SerializeField] private AgonyHammerheadWillEffect agonyEffect;
        [SerializeField] private AgonyHammerheadWillEffect hammerheadWillEffect;
        [SerializeField] private PulseEffect nefariousPulseEffect;

        [Header("End of Turn Effects")]
        [SerializeField] private AfflictionReliefEffect afflictionEffect;
        [SerializeField] private AfflictionReliefEffect reliefEffect;
        [SerializeField] private SafeguardEffect unholyMistEffect;
        [SerializeField] private SafeguardEffect safeguardEffect;

        [Header("Before Draw Phase Effects")]
        [SerializeField] private DebuffNextTurnEffect disorderedNextTurnEffect;
        
        [Header("Offensive Effects")]
        [SerializeField] private VendettaEffect vendettaEffect;
        [SerializeField] private Effect tormentEffect;
        [SerializeField] private Effect serenityEffect;
        [SerializeField] private HornetDustEffect hornetDustEffect;
        [SerializeField] private Effect fissionExpertiseEffect;
        [SerializeField] private EmpowerEffect doomEffect;

        [Header("Moonie Effects")]
        [SerializeField] private OnDiceCastedAuraEffect scarletSigilEffect;
        
        [Header("On Draw Dice Effects")]
        [SerializeField] private DisorientedEffect disorientedEffect;
        
        [Header("Always Active")]
        [SerializeField] private Effect hypersensitiveAuraEffect;
        
        [Header("Hevelius Effects")]
        [SerializeField] private Effect fortifyEffect;
        
        [Header("Austra Effects")]
        [SerializeField] private ElectrostaticFieldEffect electrostaticFieldEffect;
        [SerializeField] private DodgeEffect dodgeEffect;
        [SerializeField] private SmokeBombEffect smokeBombEffect;
        
        [Header("Corrupted Cellarius")]
        [SerializeField] private VortexBubbleEffect corruptedBubbleEffect;
        
        /// <summary>
        /// The properties have no setters, so these references change only through the serialized
        /// fields. A field left empty in the Inspector reads as null for callers.
        /// </summary>
        public ReinforcedEffect ReinforcedEffect => reinforcedEffect;
        public BarrierEffect BarrierEffect => barrierEffect;
        public IncorruptibleEffect IncorruptibleEffect => incorruptibleEffect;
        public Effect ShadowMantleEffect => shadowMantleEffect;
        public LightShieldEffect LightShieldEffect => lightShieldEffect;
        public RockPlateThickSkinEffect ThickSkinEffect => thickSkinEffect;
        public RockPlateThickSkinEffect RockPlateEffect => rockPlateEffect;
        public ThornEffect ThornEffect => thornEffect;
        public ThornEffect VorpalPlateEffect => vorpalPlateEffect;
        public ProtectionEffect HollowSkinEffect => hollowSkinEffect;
        public ProtectionEffect ProtectionEffect => protectionEffect;
        public MinimizeEffect MinimizeEffect => minimizeEffect;
        public CorruptedEnhanceEffect CorruptedEnhanceEffect => corruptedEnhanceEffect;
        
        public RuinEffect RuinEffect => ruinEffect;
        public AgonyHammerheadWillEffect AgonyEffect => agonyEffect;
        public AgonyHammerheadWillEffect HammerheadWillEffect => hammerheadWillEffect;
        public PulseEffect NefariousPulseEffect => nefariousPulseEffect;
        
        public AfflictionReliefEffect AfflictionEffect => afflictionEffect;
        public AfflictionReliefEffect ReliefEffect => reliefEffect;
        public SafeguardEffect UnholyMistEffect => unholyMistEffect;
        public SafeguardEffect SafeguardEffect => safeguardEffect;
        
        public DebuffNextTurnEffect DisorderedNextTurnEffect => disorderedNextTurnEffect;
        
        public VendettaEffect VendettaEffect => vendettaEffect;
        public Effect TormentEffect => tormentEffect;
        public Effect SerenityEffect => serenityEffect;
        public HornetDustEffect HornetDustEffect => hornetDustEffect;
        public Effect FissionExpertiseEffect => fissionExpertiseEffect;
        public EmpowerEffect DoomEffect => doomEffect;
        
        public OnDiceCastedAuraEffect ScarletSigilEffect => scarletSigilEffect;
        
        public DisorientedEffect DisorientedEffect => disorientedEffect;
        
        public Effect HypersensitiveAuraEffect => hypersensitiveAuraEffect;
        
        public Effect FortifyEffect => fortifyEffect;
        
        public ElectrostaticFieldEffect ElectrostaticFieldEffect => electrostaticFieldEffect;
        public DodgeEffect DodgeEffect => dodgeEffect;
        public SmokeBombEffect SmokeBombEffect => smokeBombEffect;
        
        public VortexBubbleEffect CorruptedBubbleEffect => corruptedBubbleEffect;

        public Effect GetEffect(string effectName)
        {
            // Spaces and every case-sensitive "Effect" are removed from the query, and the rest is
            // lowercased, so "Light Shield Effect" becomes "lightshield". A null effectName throws
            // here before any search.
            string newEffectName = effectName.Replace(" ", "").Replace("Effect", "").ToLower();
            for (var i = 0; i < effectsList.Count; i++)
            {
                // On the asset side only "Effect" is removed before lowercasing, and spaces are
                // kept. An asset whose name contains a space therefore never equals the space-free
                // query.
                if (newEffectName == effectsList[i].name.Replace("Effect", "").ToLower())
                {
                    return effectsList[i];
                }
            }
            // No match, including an empty list, ends here with a warning and a null return, so
            // callers must handle null.
            Debug.LogWarning("Effect: " + effectName + "not found");
            return null;
        }
    }
}
