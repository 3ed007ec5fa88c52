/*
 * Gathers the companion-side effect assets into named fields, grouped by when they act: links,
 * dice, turn and on-break. Each field is set in the inspector and read through a matching
 * read-only property. Nothing is built or checked here, so an unassigned field comes back as null.
 * Four link fields share HeveliusLinkEffect and both on-break fields share
 * AreaPurifyCorruptEffect. Callers therefore pick an instance by property, not by type.
 */
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Asset holding sentinel-side effects by typed field, as PlayerEffectsList does for the hero.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Battle/Effects/CompanionEffectsList", fileName = "CompanionEffectsList")]
    public class CompanionEffectsList : ScriptableObject
    {
        [Header("Links")]
        [SerializeField] private BoostLinkEffect boostLinkEffect;
        [SerializeField] private HeveliusLinkEffect thornLinkEffect;
        [SerializeField] private HeveliusLinkEffect skinLinkEffect;
        [SerializeField] private HeveliusLinkEffect empowerLinkEffect;
        [SerializeField] private HeveliusLinkEffect dischargeEffect;

        [Header("Dice Effects")]
        [SerializeField] private OptimizeEffect optimizeEffect;
        [SerializeField] private BoostEffect boostEffect;

        [Header("Turn Effects")]
        [SerializeField] private AutoTurretEffect autoTurretEffect;
        [SerializeField] private HealbotEffect healbotEffect;

        [Header("On Break Effects")]
        [SerializeField] private AreaPurifyCorruptEffect randiantBombEffect;
        [SerializeField] private AreaPurifyCorruptEffect corruptionBlastEffect;

        public BoostLinkEffect BoostLinkEffect => boostLinkEffect;
        public HeveliusLinkEffect ThornLinkEffect => thornLinkEffect;
        public HeveliusLinkEffect SkinLinkEffect => skinLinkEffect;
        public HeveliusLinkEffect EmpowerLinkEffect => empowerLinkEffect;
        public HeveliusLinkEffect DischargeEffect => dischargeEffect;
        public OptimizeEffect OptimizeEffect => optimizeEffect;
        public BoostEffect BoostEffect => boostEffect;
        public AutoTurretEffect AutoTurretEffect => autoTurretEffect;
        public HealbotEffect HealbotEffect => healbotEffect;
        public AreaPurifyCorruptEffect RandiantBombEffect => randiantBombEffect;
        public AreaPurifyCorruptEffect CorruptionBlastEffect => corruptionBlastEffect;
    }
}
