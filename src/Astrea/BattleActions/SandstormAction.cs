/*
 * Hands the soul heat counter and the cast amount to the random-enemy lightning action's sandstorm
 * cast. Two callbacks share a captured effect and emitter. The opening one starts the release
 * sound and, with VFX on, takes and starts an effect. The closing one sets the release sound
 * parameter to 1, stops and pools the effect, and optionally resets soul heat.
 */
using System;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SandstormAction", menuName = "Data/Battle/Battle Actions/Sothis/Sandstorm Action")]
    public class SandstormAction : BattleAction
    {
        [Header("Soul Heat")]
        [SerializeField] private SoulHeat soulHeat;
        [SerializeField] private bool resetSoulHeat;

        [Header("Purified Lightning Action")]
        [SerializeField] private RandomEnemyLightningAction randomEnemyLightningAction;

        [Header("Description")]
        [SerializeField] private PurifyAction purifyAction;

        public int SoulHeatCounter => soulHeat.SoulHeatCounter;
        public bool ResetSoulHeat => resetSoulHeat;
        public PurifyAction PurifyAction => purifyAction;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // Castable only while the soul heat counter is positive.
            return SoulHeatCounter > 0;
        }

        public override void CastAmount(int amount, GameObject source)
        {
            // Declared outside the lambdas so the closing callback can stop and pool the effect
            // the opening callback created.
            GameObject vfx = null;
            ParticleEmissionController particleEmissionController = null;

            randomEnemyLightningAction.CastSothisSandstorm(SoulHeatCounter, amount, source, 
                IsVFXEnabled() ? 0.2f : 0, 
                
                () => 
                { 
                    PlaySFXWithParameter("release", 0);

                    if (IsVFXEnabled())
                    {
                        vfx = GetVFX();
                        particleEmissionController = vfx.GetComponent<ParticleEmissionController>();
                        particleEmissionController.SetActive(true);
                    }
                },

                () => 
                {
                    SetSFXWithParameter("release", 1, true);

                    if (IsVFXEnabled())
                    {
                        particleEmissionController.SetActive(false);
                        ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 3);
                    }

                    // The reset happens in the closing callback, after the counter was already
                    // read when the cast started.
                    if(resetSoulHeat)             
                        soulHeat.ResetSoulHeat(false);
                });
        }
    }
}
