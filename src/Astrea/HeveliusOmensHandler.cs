/*
 * Delegate hooks for a group of omens live on this ScriptableObject asset, together with a
 * serialized MapHandler reference that gates one of them. Each wrapper method fires its hook only
 * when one is assigned, and IsGlowingReactorOmenActive also reports whether it fired. ResetSO
 * clears the hooks but leaves the map handler reference, which is asset data rather than run
 * state.
 */
using System;
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HeveliusOmensHandler", menuName = "Data/Battle/Omens System/Handlers/HeveliusOmensHandler", order = 0)]
    public class HeveliusOmensHandler : OmensHandler
    {
        [Header("Hevelius Omens")] 
        [SerializeField] private MapHandler mapHandler;
        [NonSerialized] public Action GlowingReactorOmenAction;
        [NonSerialized] public Action EnergyAbsorberOmenAction;
        [NonSerialized] public Action<HeveliusLinkEffect, int, GameObject, GameObject> LinkDuplicateAction;
        [NonSerialized] public Action CarapaceVorpalPlateAction;
        [NonSerialized] public Action<GameObject, int> OnEnemyCorruptionBlockedAction;

        /// <summary>
        /// Checks and fires in one call: a true result means the reactor hook has already run.
        /// </summary>
        public bool IsGlowingReactorOmenActive()
        {
            if (GlowingReactorOmenAction != null)
            {
                GlowingReactorOmenAction.Invoke();
                return true;
            }

            return false;
        }
        
        public void ActivateEnergyAbsorberOmen()
        {
            if (EnergyAbsorberOmenAction != null)
            {
                EnergyAbsorberOmenAction.Invoke();
            }
        }
        
        public void ActivateLinkDuplicateAction(HeveliusLinkEffect heveliusLinkEffect, int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (LinkDuplicateAction != null)
            {
                LinkDuplicateAction.Invoke(heveliusLinkEffect, effectAmount, effectOwner, source);
            }
        }
        
        /// <summary>
        /// Fires only while the map handler reports battle setup; at other times the call does
        /// nothing, even if a hook is assigned. The setup check comes first, so mapHandler is read
        /// even when no hook exists.
        /// </summary>
        public void ActivateCarapaceVorpalPlate()
        {
            if (mapHandler.IsBattleSetup && CarapaceVorpalPlateAction != null)
            {
                CarapaceVorpalPlateAction.Invoke();
            }
        }
        
        public void OnEnemyCorruptionBlocked(GameObject enemyTarget, int corruptionBlockedAmount)
        {
            OnEnemyCorruptionBlockedAction?.Invoke(enemyTarget, corruptionBlockedAmount);
        }

        public override void ResetSO()
        {
            GlowingReactorOmenAction = null;
            EnergyAbsorberOmenAction = null;
            LinkDuplicateAction = null;
            CarapaceVorpalPlateAction = null;
            OnEnemyCorruptionBlockedAction = null;
        }
    }
}
