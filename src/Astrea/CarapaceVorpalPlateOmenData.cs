/*
 * Registers a start-of-battle action that fires only when the player has exactly one heart. The
 * same delegate is also handed to the Hevelius handler, which can run it at other moments. The
 * description leaves out the start-of-battle prefix.
 */
using UnityEngine;
using UnityEngine.Localization;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CarapaceVorpalPlateOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/CarapaceVorpalPlate Omen Data")]
    public class CarapaceVorpalPlateOmenData : OnStartOfBattleOmenData
    {
        [Header("Sent Blast Omen")]
        [SerializeField]
        private PlayerData playerData;
        [SerializeField]
        private HeveliusOmensHandler heveliusOmensHandler;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            // Unlike the base activation, ActivateOmen runs here at once, with no 0.6 s delay.
            omenAction = () =>
            {
                if (playerData.CurrentPlayerHearts == 1)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    ActivateOmen();
                }
            };
            
            heveliusOmensHandler.CarapaceVorpalPlateAction = omenAction;
            
            // Called after omenAction is assigned, so the start-of-battle list receives this
            // conditional delegate.
            AddToStartOfBattleOmenActions();
        }

        public override void OmenRemoved()
        {
            // The base call removes omenAction from the start-of-battle list. The handler slot is
            // then cleared separately.
            base.OmenRemoved();
            
            heveliusOmensHandler.CarapaceVorpalPlateAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // The shared description skips the start-of-battle prefix.
            return GetOmenConvertedDescriptionWithoutStartOfBattleDescription();
        }
    }
}
