/*
 * Delegate hooks for a set of corruption and purify omens live on this ScriptableObject asset.
 * Wrapper methods call the assigned hook or fall back to a default, and ResetSO sets every hook
 * back to null.
 */
using System;
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CellariusOmensHandler", menuName = "Data/Battle/Omens System/Handlers/CellariusOmensHandler", order = 0)]
    public class CellariusOmensHandler : OmensHandler
    {
        [Header("Cellarius Omens")] 
        [NonSerialized] public Func<int, int> TridentOfDepthsWaveOmenAction;
        [NonSerialized] public Action<int> AncientHelmOmenAction;
        [NonSerialized] public Func<int, GameObject, CorruptionPurifyModifierEnum, int> OnPlayerCorruptedDenticleSuitAction;
        [NonSerialized] public Action<int> TamedRemorasOmenAction;
        [NonSerialized] public Action OnPlayerPlayVirtueOmenAction;

        public void ActivateAncientHelmOmen(int purifyAmount)
        {
            AncientHelmOmenAction?.Invoke(purifyAmount);
        }
        
        /// <summary>
        /// Lets a hook rewrite the corruption about to be applied. With no hook assigned the amount
        /// passes through unchanged, so 5 in gives 5 out.
        /// </summary>
        public int OnPlayerCorruptedDenticleSuit(int corruptAmount, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            if (OnPlayerCorruptedDenticleSuitAction != null)
            {
                return OnPlayerCorruptedDenticleSuitAction.Invoke(corruptAmount, source, corruptionPurifyModifierEnum);
            }

            return corruptAmount;
        }
        
        public void ActivateTamedRemorasOmen(int effectAmount)
        {
            TamedRemorasOmenAction?.Invoke(effectAmount);
        }

        public override void ResetSO()
        {
            TridentOfDepthsWaveOmenAction = null;
            AncientHelmOmenAction = null;
            OnPlayerCorruptedDenticleSuitAction = null;
            TamedRemorasOmenAction = null;
            OnPlayerPlayVirtueOmenAction = null;
        }
    }
}
