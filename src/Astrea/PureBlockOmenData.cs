using GalreNia;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Corruption charm that only fires when the corrupted target has the light shield effect
    /// active.
    /// </summary>
    [CreateAssetMenu(fileName = "PureBlockOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/PureBlock Omen Data")]
    public class PureBlockOmenData : OnPlayerCorruptOmenData
    {
        #region Variables

        [Header("Pure Block Omen Data")]
        [SerializeField] private Effect lightShieldEffect;
        
        #endregion Variables
        

        
        public override void Initialize(OmenInstance omenInstance)
        {
            // Replaces the base delegate entirely; the base Initialize is not called, so only this
            // delegate gets subscribed.
            omenAction = (target, corruptAmount) =>
            {
                if (IsMinimumCorruptAmount(corruptAmount) && target.GetComponent<UnitEffects>().IsEffectActive(lightShieldEffect, false, true))
                {
                    // Feedback and activation are deferred one frame through the coroutine
                    // handler, after the shield check has passed on this frame.
                    InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, () =>
                    {
                        omenInstance.EnqueueOmenFeedbackAndPlay();
                        ActivateOmen(target);
                    });
                }
            };
            
            SubscribeActionToMiscOmensHandler();
        }
    }
}
