/*
 * Plays this omen's feedback whenever the Hevelius handler calls its GlowingReactor slot, and
 * otherwise relies on its start-of-battle base class. The slot is filled before base
 * initialization and emptied before base removal. The description is the raw localized line, then
 * the start-of-battle phrase followed by the battle action's description with its first letter
 * lowercased.
 */
namespace Astrea
{
    using GalreNia.Variables;
    using System;
    using UnityEngine;

    [CreateAssetMenu(fileName = "GlowingReactorOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/GlowingReactor Omen Data")]
    public class GlowingReactorOmenData : OnStartOfBattleOmenData
    {
        [Header("Glowing Reactor")]
        [SerializeField]
        private HeveliusOmensHandler heveliusOmensHandler;

        [SerializeField]
        private GameObjectReference playerGameObjectReference;

        public override void Initialize(OmenInstance omenInstance)
        {
            // The callback only queues feedback and changes no values itself.
            Action glowingReactorOmenAction = () =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };
            this.heveliusOmensHandler.GlowingReactorOmenAction = glowingReactorOmenAction;

            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            this.heveliusOmensHandler.GlowingReactorOmenAction = null;
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            var startOfBattleDescription = this.GetStartOfBattleLocalizedDescription();
            return $"{this.GetOmenRawLocalizedDescription()}\n{startOfBattleDescription}{ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace()}{this.GetOmenConvertedDescriptionBattleAction().LowercaseFirst()}";
        }
    }
}
