/*
 * A reward asset for forging one specific dice face. GetRewardName builds a localized button label
 * from the face's action name and value, and removes the value placeholder when the face has no
 * value. GetReward stores this asset in forgeDiceRewardReference so the panel and face instances
 * can read the face to apply. It then makes sure a pooled forge canvas exists, passes it the
 * after-confirm callback and raises OnForgeDiceReward to open the pool.
 */
using FMODUnity;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ForgeDiceReward", menuName = "Data/Rewards/ForgeDiceReward", order = 0)]
    public class ForgeDiceReward : ConfirmReward
    {
        private const string forgeEventButtonID = "ForgeEventButton";
        #region ACTION

        [Header("Forge Action")]
        [SerializeField]
        private DiceFace diceFace;
        #endregion
        
        #region REWARDS

        [Header("Dice Rewards")]
        [SerializeField]
        private VoidEvent OnForgeDiceReward;

        [SerializeField]
        private GameObject forgeDiceRewardPanelPrefab;
        
        [SerializeField]
        private CameraReference dicePreviewCameraReference;
        
        [SerializeField]
        private ForgeDiceRewardReference forgeDiceRewardReference;

        [SerializeField]
        private GameObjectReference forgeDicePoolCanvasGameObjectReference;

        [SerializeField]
        private bool enableCharacter;

        [SerializeField, ShowIf(nameof(enableCharacter))]
        private Character character;

        public DiceFace DiceFace => diceFace;
        public bool EnableCharacter => enableCharacter;
        public Character Character => character;

        #endregion

        public override string GetRewardName()
        {
            string buttonText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(forgeEventButtonID);
            // For a face without a value, the {1} placeholder and its leading space are removed;
            // for example, "Forge {0} {1}" becomes "Forge {0}". In Russian the text before the
            // placeholder is " ×{1}", and that whole piece is removed instead.
            if (diceFace.ActionValue == EffectsValues.NO_VALUE) // IT HAS NO ACTION VALUE
            {
                if (LanguagesIndexes.IsCurrentLanguageRussian())
                {
                    buttonText = buttonText.Replace(" ×{1}", "");
                }
                else
                {
                    buttonText = buttonText.Replace(" {1}", "").Replace("{1}", "");
                }
            }

            // {0} receives the action name and {1} the value. When {1} has been stripped, the
            // value argument goes unused.
            return Smart.Format(buttonText, diceFace.BattleAction.GetActionName(), diceFace.ActionValue);
        }
        
        public override void GetReward(System.Action OnAfterConfirmingAction = null)
        {
            // This is set before the canvas is fetched or the event is raised, because the panel
            // and face instances read the reward face from this reference.
            forgeDiceRewardReference.Set(this);
            // On first use the pool is created and the preview camera is assigned once. Later uses
            // get an object from the same pool and only refresh the callback.
            if (forgeDicePoolCanvasGameObjectReference.value == null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(forgeDiceRewardPanelPrefab);
                forgeDicePoolCanvasGameObjectReference.value = ReferenceSingleton<PoolHandler>.Instance.GetObject(forgeDiceRewardPanelPrefab.name);
                forgeDicePoolCanvasGameObjectReference.value.GetComponent<ForgeDicePoolCanvas>().SetOnAfterConfirmingAction(OnAfterConfirmingAction);
                forgeDicePoolCanvasGameObjectReference.value.GetComponent<Canvas>().worldCamera = dicePreviewCameraReference.value;

            }
            else
            {
                ReferenceSingleton<PoolHandler>.Instance.GetObject(forgeDiceRewardPanelPrefab.name).GetComponent<ForgeDicePoolCanvas>().SetOnAfterConfirmingAction(OnAfterConfirmingAction);
            }
            OnForgeDiceReward.Raise();
        }
    }
}
