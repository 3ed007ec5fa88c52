using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The look of a 3D die: the model of its tier, its six faces and the particles of a roll.
    /// Model and particles come from the pool and go back to it.
    /// </summary>
    public class DiceVisuals : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private DiceFaceInstance3D[] diceFaceInstances;
        [SerializeField] private Transform diceModelHolder;

        [Header("Layers")]
        [SerializeField] private int noOutlineLayer = 6;
        [SerializeField] private int mainCameraLayer = 0;
        [SerializeField] private int dicePreviewCameraLayer = 10;

        private Dice dice;
        private GameObject diceModel;
        private DiceTier diceModelTier;
        private GameObject diceTrailParticles;
        private bool hideDiceFace;
        private bool previewReward;
        private CompendiumItemState compendiumItemState = CompendiumItemState.Discovered;

        public void Initialize(Dice dice, bool hideDiceFace)
        {
            previewReward = false;
            compendiumItemState = CompendiumItemState.Discovered;
            UpdateDice(dice, hideDiceFace);
        }

        /// <summary>
        /// A die shown on a preview card, rendered by the main camera or the dice preview camera.
        /// </summary>
        public void InitializeAsDicePreview(Dice dice, bool mainCamera, CompendiumItemState compendiumItemState)
        {
            previewReward = true;
            this.compendiumItemState = compendiumItemState;
            UpdateDice(dice, false);
            transform.SetLayerAndChildLayers(mainCamera ? mainCameraLayer : dicePreviewCameraLayer);
        }

        /// <summary>
        /// Shows the current faces before the roll.
        /// </summary>
        public void SetupDiceToRoll()
        {
            UpdateDiceFaces(hideDiceFace);
        }

        /// <summary>
        /// The tier's trail follows the die while it rolls.
        /// </summary>
        public void OnRollDice()
        {
            StoreDiceTrailParticles();

            if (dice.DiceTier.DiceTrailPrefab != null)
            {
                diceTrailParticles = ReferenceSingleton<PoolHandler>.Instance.GetObject(dice.DiceTier.DiceTrailPrefab.name, transform);
                diceTrailParticles.transform.localPosition = Vector3.zero;
            }
        }

        public void UpdateDice(Dice dice)
        {
            UpdateDice(dice, hideDiceFace);
        }

        private void UpdateDice(Dice dice, bool hideDiceFace)
        {
            this.dice = dice;

            // The model is only swapped when the tier changes.
            if (diceModel == null || diceModelTier != dice.DiceTier)
            {
                StoreDiceModel();

                if (dice.DiceTier.Dice3DPrefab != null)
                {
                    diceModel = ReferenceSingleton<PoolHandler>.Instance.GetObject(dice.DiceTier.Dice3DPrefab.name, diceModelHolder);
                    diceModel.transform.localPosition = Vector3.zero;
                    diceModel.transform.localRotation = Quaternion.identity;
                    diceModelTier = dice.DiceTier;
                }
            }

            UpdateDiceFaces(hideDiceFace);
        }

        public void UpdateDiceFaces(bool hideDiceFace)
        {
            this.hideDiceFace = hideDiceFace;

            DiceFace[] diceFaces = dice.GetDiceFaces();
            for (int i = 0; i < diceFaceInstances.Length && i < diceFaces.Length; i++)
            {
                diceFaceInstances[i].SetDiceFace(diceFaces[i], dice.DiceTier, previewReward, hideDiceFace, compendiumItemState);
            }
        }

        /// <summary>
        /// Greys the faces of a companion die that was used (false) or restores them (true).
        /// </summary>
        public void ToggleCompanionDice(bool value)
        {
            for (int i = 0; i < diceFaceInstances.Length; i++)
            {
                diceFaceInstances[i].ToggleCompanionDice(value);
            }
        }

        public void StoreDiceModel()
        {
            if (diceModel != null)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(diceModel);
                diceModel = null;
                diceModelTier = null;
            }
        }

        public void StoreDiceTrailParticles()
        {
            if (diceTrailParticles != null)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(diceTrailParticles);
                diceTrailParticles = null;
            }
        }

        public void StoreDicePreview()
        {
            StoreDiceTrailParticles();
            StoreDiceModel();
        }

        /// <summary>
        /// Takes the die out of the outline passes, for example while an action shows it alone.
        /// </summary>
        public void SetNoOutlineLayer()
        {
            transform.SetLayerAndChildLayers(noOutlineLayer);
        }
    }
}
