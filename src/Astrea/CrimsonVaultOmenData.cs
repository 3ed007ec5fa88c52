/*
 * Turns the crimson vault omen into its destroyed form when the handler reports ground zero.
 * Initialize marks the vault active in MiscOmensHandler and installs the ground-zero callback, and
 * OmenRemoved clears both. The callback first unregisters this omen and swaps its entry in the
 * player's runtime list for the destroyed vault. It then reinitializes the same OmenInstance with
 * that data, records the discovery, grants ActionValue gold and saves.
 */
namespace Astrea
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "CrimsonVaultOmenData", menuName = "Data/Battle/Omens System/Omen Data/Event/CrimsonVaultOmenData")]
    public class CrimsonVaultOmenData : OmenData
    {
        [Header("CodexOfBurdensOmenData Omen")]
        [SerializeField]
        private MiscOmensHandler miscOmensHandler;

        [SerializeField]
        private OmenData destroyedVaultOmenData;

        [SerializeField]
        private PlayerData playerData;

        [SerializeField]
        private SaveSystem saveSystem;

        [SerializeField]
        private PlayerCurrentOmens playerCurrentOmens;

        [SerializeField]
        private OmensListsList omensListsList;

        private OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;
            this.miscOmensHandler.CrimsonVaultOmenActive = true;
            this.miscOmensHandler.CrimsonVaultReachedGroundZeroAction = () =>
            {
                // Removal runs first so this omen's flag and callback are cleared before the
                // replacement's Initialize sets up its own state.
                this.OmenRemoved();

                var runtimeData = new RuntimeOmenData(this.destroyedVaultOmenData);
                // Removing and inserting at the same index keeps the replacement in the vault's
                // place in the omen list.
                var index = this.playerCurrentOmens.GetRuntimeOmenIndex(this);
                this.playerCurrentOmens.RuntimeOmens.RemoveAt(index);
                this.playerCurrentOmens.RuntimeOmens.Insert(index, runtimeData);

                omenInstance.Initialize(this.destroyedVaultOmenData);
                this.destroyedVaultOmenData.Initialize(omenInstance);

                omenInstance.EnqueueOmenFeedbackAndPlay();

                this.omensListsList.BlessingDiscovered(this.destroyedVaultOmenData);

                // ActionValue here is this vault's value. The save that follows stores both the
                // new omen list and the gold.
                this.playerData.ModifyGold(this.ActionValue);
                this.saveSystem.SaveOmenAndGold();
            };
        }

        public override void OmenRemoved()
        {
            this.miscOmensHandler.CrimsonVaultOmenActive = false;
            this.miscOmensHandler.CrimsonVaultReachedGroundZeroAction = null;
        }
    }
}
