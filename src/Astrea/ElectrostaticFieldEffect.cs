using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// This class represents the Electrostatic Field Effect.
    /// Electrostatic field Effect -> Austra will ignore the first attack of each turn that targets her.
    /// </summary>
    [CreateAssetMenu(fileName = "ElectrostaticFieldEffect", menuName = "Data/Battle/Effects/Austra/ElectrostaticField Effect")]
    public class ElectrostaticFieldEffect : Effect
    {
        #region FIELDS
        [Header("Electrostatic Field")]

        [SerializeField]
        private CurrentActiveUnits currentActiveUnits;

        #endregion
        #region EFFECTS

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Only one unit may hold the field; a field on another unit is removed when this one
            // is applied.
            GameObject activeEffectUnit = currentActiveUnits.IsUnitWithElectrostaticField(effectOwner);

            if (activeEffectUnit && activeEffectUnit != effectOwner)
            {
                activeEffectUnit.GetComponent<UnitEffects>().RemoveEffect(this, true);
            }
        }

        #endregion
    }
}
