using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// A kind of unit that actions can target (player, companions, enemies), as an asset: targeting
    /// states list the kinds they accept and compare them with TargetInstance.TargetEnum. For the
    /// gamepad it also fills the input manager's target list with the units of its kind.
    /// </summary>
    [CreateAssetMenu(fileName = "TargetEnum", menuName = "Data/Battle/Target Enum")]
    public class TargetEnum : ScriptableObject
    {
        public enum TargetUnitEnum
        {
            PLAYER,
            COMPANION,
            ENEMY
        }

        [SerializeField] private TargetUnitEnum targetUnit;

        /// <summary>
        /// Companions and enemies are added here; the player waits for AfterPopulateTargetInstanceLists.
        /// </summary>
        public void PopulateTargetInstanceLists()
        {
            if (targetUnit == TargetUnitEnum.COMPANION)
            {
                ReferenceSingleton<InputManager>.Instance.AddCompanionToTargetInstanceList();
            }
            else if (targetUnit == TargetUnitEnum.ENEMY)
            {
                ReferenceSingleton<InputManager>.Instance.AddEnemiesToTargetInstanceList();
            }
        }

        /// <summary>
        /// The player is placed among the companions already in the list, so it is added after
        /// every kind has populated.
        /// </summary>
        public void AfterPopulateTargetInstanceLists()
        {
            if (targetUnit == TargetUnitEnum.PLAYER)
            {
                ReferenceSingleton<InputManager>.Instance.AddPlayerToTargetList();
            }
        }
    }
}
