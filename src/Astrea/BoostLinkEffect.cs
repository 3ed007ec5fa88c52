using GalreNia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BoostLinkEffect", menuName = "Data/Battle/Effects/Hevelius/BoostLink Effect")]
    public class BoostLinkEffect : HeveliusLinkEffect
    {
        [Header("Player Dice Holder")]
        [SerializeField] private PlayerDiceHolder playerDiceHolder;

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            UpdateDrawDiceAmount();
            // The recount is deferred by frames, so it runs after the base link has updated the
            // player's effects even though it is called first.
            base.Initialize(effectAmount, effectOwner, source);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            UpdateDrawDiceAmount();
            base.EffectIncreased(effectAmount, effectOwner, source);
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            // The base removal runs first so the player's boost has already dropped when the
            // recount is scheduled.
            base.RemoveEffect(effectAmount, effectOwner);
            UpdateDrawDiceAmount();
        }

        //Communicating with player's PlayerDiceHolder to update amount of dices to draw. We have to wait 5 frames, because dice discarding the in the case that effect owner dies, takes more time than normal frames, so we wait a little bit more
        private void UpdateDrawDiceAmount() //When adding or removing effect, we should update amount of dices to be drawn
        {
            // Runs on the shared coroutine handler, so it still fires if this asset has no running
            // behaviour.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 5, (UnityAction)(() =>
            {
                playerDiceHolder.UpdateDrawDicesAmount(0);
            }));
        }
    }
}
