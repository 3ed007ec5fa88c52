/*
 * Battle code fires these omen effects through this ScriptableObject asset's delegate hooks and
 * flags, without holding the omen objects themselves. Its public fields are assigned from outside
 * the class. Each wrapper method invokes its hook, or gives a neutral result (false, 0 or null)
 * when no hook is assigned. The fields are NonSerialized, so they are never saved into the asset.
 * ResetSO returns every field to its empty state and must run before new hooks are set, or
 * delegates left from earlier stay in place.
 */
using System;
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AustraOmensHandler", menuName = "Data/Battle/Omens System/Handlers/AustraOmensHandler", order = 0)]
    public class AustraOmensHandler : OmensHandler
    {
        [Header("Cellarius Omens")] 
        [NonSerialized] public bool ApianLampOmenDataActive;
        /// <summary>
        /// This is a list, unlike the single-delegate fields, so several dodge effects can be
        /// registered at once and each one receives the dodging unit.
        /// </summary>
        [NonSerialized] public List<Action<GameObject>> OnDodgeOmenActions = new List<Action<GameObject>>();
        [NonSerialized] public Action MeteorShieldOmenAction;
        [NonSerialized] public Action ActivateSafeCriticalOmenAction;
        [NonSerialized] public Action DeactivateSafeCriticalOmenAction;
        [NonSerialized] public bool HiveModuleOmenActive;
        [NonSerialized] public Func<int> HiveModuleOmenCriticalMultiplierAction;
        [NonSerialized] public Func<int> HiveModuleOmenChanceAction;
        [NonSerialized] public Func<VacuumWingsOmenData.VacuumWingsValues> VacuumWingsOmenActive;
        [NonSerialized] public Action<int> TempestPollenOmenAction;
        
        /// <summary>
        /// Invokes every registered dodge hook in list order; an empty list does nothing. The index
        /// loop rereads Count each pass, so a hook appended during the loop is also invoked in the
        /// same call.
        /// </summary>
        public void ActivateOnDodgeOmen(GameObject unitThatDodged)
        {
            for (var i = 0; i < OnDodgeOmenActions.Count; i++)
            {
                OnDodgeOmenActions[i].Invoke(unitThatDodged);
            }
        }

        /// <summary>
        /// Returns true only when a meteor shield hook is assigned, and by then the hook has
        /// already run. The caller learns in one call that the omen exists and that it fired.
        /// </summary>
        public bool PlayerHaveActivateMeteorShieldOmenAndActivateIt()
        {
            if (MeteorShieldOmenAction != null)
            {
                MeteorShieldOmenAction.Invoke();
                return true;
            }

            return false;
        }
        
        public void ActivateSafeCriticalOmen()
        {
            ActivateSafeCriticalOmenAction?.Invoke();
        }

        public void DeactivateSafeCriticalOmen()
        {
            DeactivateSafeCriticalOmenAction?.Invoke();
        }
        
        /// <summary>
        /// Returns the hook's critical chance modifier, or 0 when none is assigned, so callers can
        /// use the result without a separate check.
        /// </summary>
        public int IsHiveModuleOmenActivateGetCriticalChanceModifierAmount()
        {
            if (HiveModuleOmenChanceAction != null)
            {
                return HiveModuleOmenChanceAction.Invoke();
            }

            return 0;
        }
        
        /// <summary>
        /// Uses the same pattern as the chance getter: the hook's value, or 0 when no hook is
        /// assigned.
        /// </summary>
        public int IsHiveModuleOmenActivateGetCriticalMultiplierModifierAmountAndPlayFeedback()
        {
            if (HiveModuleOmenCriticalMultiplierAction != null)
            {
                return HiveModuleOmenCriticalMultiplierAction.Invoke();
            }

            return 0;
        }

        /// <summary>
        /// Returns null when no hook is assigned, so callers must read null as "omen inactive"
        /// before touching the values.
        /// </summary>
        public VacuumWingsOmenData.VacuumWingsValues IsVacuumWingsOmenActiveGetVacuumWingsValues()
        {
            if (VacuumWingsOmenActive != null)
            {
                return VacuumWingsOmenActive.Invoke();
            }
            
            return null;
        }

        /// <summary>
        /// Flags go back to false and hooks to null. The dodge list is emptied in place rather than
        /// replaced, so any held reference to it also sees it cleared.
        /// </summary>
        public override void ResetSO()
        {
            ApianLampOmenDataActive = false;
            OnDodgeOmenActions.Clear();
            MeteorShieldOmenAction = null;
            ActivateSafeCriticalOmenAction = null;
            DeactivateSafeCriticalOmenAction = null;
            HiveModuleOmenActive = false;
            HiveModuleOmenChanceAction = null;
            HiveModuleOmenCriticalMultiplierAction = null;
            VacuumWingsOmenActive = null;
            TempestPollenOmenAction = null;
        }
    }
}
