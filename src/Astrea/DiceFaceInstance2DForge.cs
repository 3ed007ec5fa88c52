/*
 * Represents one clickable face in the forge dice pool. OnDiceFaceChosen builds a copy of the dice
 * in which the face at the same index takes the forge reward's action and value. It raises the
 * original and the copy as a two-item list and shows the new face in place of the old one. The
 * listener methods follow the shared flow: a raised choice blocks further choices, cancel restores
 * the remembered face on the chosen instance, confirm plays VFX and SFX on it, and hiding the pool
 * resets both flags. Faces whose action is NonForgeable are refused with a shake and a sound.
 */
using System.Collections.Generic;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class DiceFaceInstance2DForge : DiceFaceInstance2D
    {
        [Header("Forge Reward")]
        [SerializeField]
        private ForgeDiceRewardReference forgeDiceRewardReference;

        [Header("Event")] 
        
        [SerializeField]
        private ListDiceEvent OnDiceFaceToForgeChosen;

        [Header("Reference")] [SerializeField]
        private TransformReference selectedTransformReference;

        [Header("Non Forgeable Feedback")]
        [SerializeField] private float shakeAmount;
        [SerializeField] private float shakeDuration;
        [SerializeField] private EventReference cantUseActionSFX;

        [Header("Forge VFX")]

        [SerializeField]
        private GameObject forgeVFXPrefab;

        [SerializeField] private float delayToVFX;
        
        [SerializeField]
        private EventReference forgeSFX;

        /// <summary>
        /// diceFaceChosen is set by the chosen event and blocks new choices. isMeChosen marks the
        /// instance that made the choice, and only that instance reacts to cancel and confirm.
        /// </summary>
        private bool diceFaceChosen;
        private bool isMeChosen;

        private DiceFace oldFace;

        public bool IsMeChosen => isMeChosen;
        
        private Coroutine shakeCoroutine;

        /// <summary>
        /// This is the rest position that is restored when a running shake is interrupted.
        /// </summary>
        private Vector3 originalLocalPosition;

        private void Start()
        {
            originalLocalPosition = transform.localPosition;
        }

        public void OnDiceFaceChosen()
        {
            if (diceFaceChosen)
            {
                return;
            }

            // This check also plays the shake and the refusal sound when it returns true.
            if (DiceFaceInstanceIsNonForgeableFace())
            {
                return;
            }


            isMeChosen = true;
            // The copy's face list is indexed with the original's index, which relies on the copy
            // keeping the same face order.
            int diceFaceIndex = dice.GetDiceFaceIndex(diceFace);
            Dice newDice = dice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            DiceFace newDiceFace = newDice.GetDiceFaces(false)[diceFaceIndex];
            // The current and the New action fields both get the reward's values, the second
            // action is turned off and KeepChanges is set. The face is then written back into the
            // copy's list at the same index.
            newDiceFace.BattleAction = forgeDiceRewardReference.Value.DiceFace.BattleAction;
            newDiceFace.NewBattleAction = forgeDiceRewardReference.Value.DiceFace.BattleAction;
            newDiceFace.ActionValue = forgeDiceRewardReference.Value.DiceFace.ActionValue;
            newDiceFace.NewActionValue = forgeDiceRewardReference.Value.DiceFace.ActionValue;
            newDiceFace.EnableSecondAction = false;
            newDiceFace.KeepChanges = true;
            newDice.GetDiceFaces(false)[diceFaceIndex] = newDiceFace;

            // Order matters: index 0 is the dice to remove and index 1 is the dice to add, and the
            // confirm handlers read them in that order.
            List<Dice> diceToReplace = new List<Dice>();
            diceToReplace.Add(dice);
            diceToReplace.Add(newDice);
            
            // This is set before raising the event so the confirmation popup can place itself at
            // this face.
            selectedTransformReference.value = transform;
            OnDiceFaceToForgeChosen.Raise(diceToReplace);

            // The pre-forge face is kept so OnCancelForge can restore the display.
            oldFace = diceFace;
            diceFace = newDiceFace;
            UpdateDiceFace(CompendiumItemState.Discovered);
        }

        public bool DiceFaceInstanceIsNonForgeableFace()
        {
            int diceFaceIndex = dice.GetDiceFaceIndex(diceFace);
            
            // If a shake is already running, it is stopped and the position is reset first, so
            // repeated shakes do not drift away from the rest position. Otherwise the current
            // local position becomes the rest position.
            if (dice.GetDiceFaces(false)[diceFaceIndex].BattleAction.NonForgeable)
            {
                if (shakeCoroutine != null)
                {
                    StopCoroutine(shakeCoroutine);
                    transform.localPosition = originalLocalPosition;
                }
                else
                {
                    originalLocalPosition = transform.localPosition;
                }

                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(cantUseActionSFX);
                shakeCoroutine = StartCoroutine(CoroutineUtility.ShakeRoutineEnumerator(transform, shakeDuration,
                    shakeAmount, () => { shakeCoroutine = null; }));
                return true;
            }

            return false;
        }

        /// <summary>
        /// The list is ignored. This only blocks further choices until cancel or hide clears the
        /// flag.
        /// </summary>
        public void OnDiceFaceToForgeChosenListener(List<Dice> diceList)
        {
            diceFaceChosen = true;
        }

        public void OnHideForgeDicePoolCanvas()
        {
            diceFaceChosen = false;
            isMeChosen = false;
        }
        
        public void OnCancelForge()
        {
            diceFaceChosen = false;
            if (isMeChosen)
            {
                isMeChosen = false;
                diceFace = oldFace;
                UpdateDiceFace(CompendiumItemState.Discovered);
            }
        }

        /// <summary>
        /// Only the chosen instance spawns the forge VFX at its position and plays the forge sound,
        /// both after delayToVFX.
        /// </summary>
        public void OnDiceFaceToForgeConfirm(List<Dice> diceList)
        {
            if (isMeChosen)
            {
                InvokeAlternatives.Invoke(this, delayToVFX, () =>
                {
                    ReferenceSingleton<VFXHandler>.Instance.SpawnVFX(forgeVFXPrefab, transform.position, 5f);
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(forgeSFX);
                });
            }
        }
    }
}
