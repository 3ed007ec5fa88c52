/*
 * Fills the handler's single MeteorShieldOmenAction slot so that, when invoked, it activates the
 * omen with no target and then plays feedback. Removal empties the slot, so the last installed
 * omen wins.
 */
using UnityEngine;
using Localization = UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CocoonCharmOmenData",
    menuName = "Data/Battle/Omens System/Omen Data/Austra/CocoonCharmOmenData")]
    public class CocoonCharmOmenData : OmenData
    {
        [Header("MeteorShield Omen")]
        [SerializeField]
        protected AustraOmensHandler austraOmensHandler;

        public override void Initialize(OmenInstance omenInstance)
        {
            austraOmensHandler.MeteorShieldOmenAction = () =>
            {
                ActivateOmen(null);
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };
        }

        public override void OmenRemoved()
        {
            austraOmensHandler.MeteorShieldOmenAction = null;
        }
    }
}
