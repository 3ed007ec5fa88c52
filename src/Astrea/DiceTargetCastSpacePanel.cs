/*
 * Creates the dice slots for a choose-dice action when the dice-target cast state starts. The slot
 * count comes from the action, and the slots are pooled instances added to a shared list that
 * other components refer to. Any slots from an earlier round are returned to the pool before new
 * ones are created.
 */
using UnityEngine;
using UnityEngine.UI;
using Astrea.BattleActions;
using GalreNia.Variables;

namespace Astrea
{
    public class DiceTargetCastSpacePanel : MonoBehaviour
    {
        #region Serialized Fields
        [Header("Components")]
        [SerializeField] private GameObject diceTargetCastSpacePrefab;
        [SerializeField] private ActionInstanceReference actionInstanceReference;
        [SerializeField] private Transform holder;
        [SerializeField] private GameStates.DiceTargetCastSpaceInstancesReference diceTargetCastSpaceInstancesReference;
        [SerializeField] private GameObject castCancelButton;
        #endregion

        #region Unity Functions

        #region  Initialize
        /// <summary>
        /// Empties the shared list at scene start so it holds no entries left from before.
        /// </summary>
        void Start()
        {
            diceTargetCastSpaceInstancesReference.diceTargetCastSpaceInstances.Clear();
        }
        #endregion
        
        #endregion

        #region Public Functions
        /// <summary>
        /// The cancel button is hidden while a joystick is in use. The slot count comes from
        /// DiceToSelectAmount when the action overrides it, or otherwise from ModifiedActionValue,
        /// and is raised to at least 1. For example, a value of 0 gives one slot and a value of 3
        /// gives three.
        /// </summary>
        public void OnStartDiceTargetCastState()
        {
            castCancelButton.SetActive(!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed);
            var chooseDiceAction = actionInstanceReference.Value.ActionFace.BattleAction as ChooseDiceAction;

            int diceAmountToSelect = chooseDiceAction.OverrideDiceToSelectAmount ? chooseDiceAction.DiceToSelectAmount : actionInstanceReference.Value.ActionFace.ModifiedActionValue;
            
            if (diceAmountToSelect < 1)
                diceAmountToSelect = 1;

            // Earlier slots go back to the pool before the list is cleared, so the pool keeps
            // every instance it handed out.
            for (int i = 0; i < diceTargetCastSpaceInstancesReference.diceTargetCastSpaceInstances.Count; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(diceTargetCastSpaceInstancesReference.diceTargetCastSpaceInstances[i].gameObject);
            }

            diceTargetCastSpaceInstancesReference.diceTargetCastSpaceInstances.Clear();

            for (int i = 0; i < diceAmountToSelect; i++)
            {
                var diceTargetCastSpaceInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceTargetCastSpacePrefab.name, holder).GetComponent<DiceTargetCastSpaceInstance>();
                diceTargetCastSpaceInstancesReference.diceTargetCastSpaceInstances.Add(diceTargetCastSpaceInstance);
            }
        }
        #endregion
    }
}
