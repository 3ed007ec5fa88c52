/*
 * Sets up the bottled-aurora omen, which spawns its own canvas and registers a callback in the
 * misc omen handler that raises the show-canvas event. Initialize instantiates the prefab, points
 * its Canvas at the main camera and fills MiscOmensHandler.BottledAuroraOmenAction. OmenRemoved
 * destroys that canvas and clears the slot. The description puts the localized end-of-draw-phase
 * phrase in front of the base description.
 */
namespace Astrea
{
    using GalreNia;
    using GalreNia.Events;
    using GalreNia.Variables;
    using System;
    using UnityEngine;

    [CreateAssetMenu(fileName = "BottledAuroraOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/BottledAurora Omen Data")]
    public class BottledAuroraOmenData : OmenData
    {
        /// <summary>
        /// Localization key for the timing phrase that opens the description.
        /// </summary>
        private const string atTheEndOfDrawPhaseID = "AtTheEndOfDrawPhase";

        [Header("Multiverse Cube")]
        [SerializeField]
        private MiscOmensHandler miscOmensHandler;

        [SerializeField]
        private GameObject bottledAuroraOmenCanvasPrefab;

        [SerializeField]
        private VoidEvent OnShowBottledAuroraCanvas;

        [SerializeField]
        private CameraReference mainCameraReference;

        [NonSerialized]
        private Action omenAction;

        [NonSerialized]
        private GameObject bottledAuroraOmenCanvasGameObject;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.bottledAuroraOmenCanvasGameObject = Instantiate(this.bottledAuroraOmenCanvasPrefab);
            // The prefab root must carry a Canvas. If it does not, GetComponent yields null and
            // this line throws.
            this.bottledAuroraOmenCanvasGameObject.GetComponent<Canvas>().worldCamera = this.mainCameraReference.value;

            // The callback plays the activation feedback directly instead of queuing it, and then
            // raises the event that shows the canvas.
            this.omenAction = () =>
             {
                 omenInstance.ActivateOmenFeedback();
                 this.OnShowBottledAuroraCanvas.Raise();
             };

            this.miscOmensHandler.BottledAuroraOmenAction = this.omenAction;
        }

        public override void OmenRemoved()
        {
            // The field is nulled after Destroy so that no later code reaches the destroyed object
            // through it.
            Destroy(this.bottledAuroraOmenCanvasGameObject);
            this.bottledAuroraOmenCanvasGameObject = null;

            this.miscOmensHandler.BottledAuroraOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            var convertedDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(atTheEndOfDrawPhaseID) + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + base.OmenConvertedDescription();
            return convertedDescription;
        }
    }
}
