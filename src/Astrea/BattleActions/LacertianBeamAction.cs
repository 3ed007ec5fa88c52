/*
 * Fires a beam whose strength is the total number of active links across the current companions,
 * and passes that count to a purified-lightning action. With VFX on, it blocks interaction and
 * aims the beam at the target using a position table. It lights one extra beam branch per linked
 * companion, then after vfxDelay spawns a second effect and casts. The cast's final callback stops
 * and pools both effects. With VFX off it casts at once with the same link count.
 */
using GalreNia;
using GalreNia.Variables;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "LacertianBeamAction", menuName = "Data/Battle/Battle Actions/Hevelius/LacertianBeam Action")]
    public class LacertianBeamAction : BattleAction
    {
        [Header("Link Beam")]
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private BattleCorruptedAnimals currentBattle;

        [Header("Purify Action")]
        [SerializeField] private PurifiedLightningAction purifiedLightningAction;

        [Header("Description")]
        [SerializeField] private PurifyAction purifyAction;

        [Header("VFX")]
        [SerializeField] private float vfxDelay;
        /// <summary>
        /// Maps a target position to the x scale and z rotation of the main beam;
        /// GetEnemyPositionBeamScale matches entries by exact position.
        /// </summary>
        [SerializeField] private EnemyPositionBeamScale[] enemyPositionBeamScales;

        public PurifyAction PurifyAction => purifyAction;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // Castable only while at least one active companion reports an active link.
            return GetLinkAmount() > 0;
        }

        /// <summary>
        /// Sums each active companion's link amount; e.g. companions reporting 2 and 0 give 2, and
        /// no companions give 0. Each companion needs a CompanionEffects component.
        /// </summary>
        public int GetLinkAmount()
        {
            int linkAmount = 0;
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                CompanionEffects companionEffects = currentCompanions.ActiveCompanions[i].GetComponent<CompanionEffects>();
                linkAmount += companionEffects.IsLinksActiveGetAmount();
            }

            return linkAmount;
        }

        public override void CastTargetAmount(GameObject target, int purifyAmount, GameObject source)
        {
            if (IsVFXEnabled())
            {
                PlaySFXWithParameter("release", 0);

                // Interaction is disabled before the beam is set up and the delayed cast begins.
                ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();
                GameObject vfx = GetVFX();

                // The first grandchild of the effect is the main beam, scaled and rotated from the
                // table entry for the target's position.
                Transform gt = vfx.transform.GetChild(0).GetChild(0);
                EnemyPositionBeamScale firstBeam = GetEnemyPositionBeamScale(target); 
                gt.SetLocalScaleX(firstBeam.xScaleBeam);
                gt.SetLocalEulerAnglesZ(firstBeam.zRotationBeam);

                ParticleEmissionController particleEmissionController = vfx.GetComponent<ParticleEmissionController>();
                particleEmissionController.SetActive(true);

                // The last two children of the beam holder are the companion branches; both start
                // hidden and are enabled below only for companions that have links.
                List<Transform> transforms = vfx.transform.GetChild(0).GetChildren();
                GameObject secondBeam = transforms[transforms.Count - 2].gameObject;
                GameObject thirdBeam = transforms.Last().gameObject;

                secondBeam.SetActive(false);
                thirdBeam.SetActive(false);

                var activeCompanion = currentCompanions.ActiveCompanions[0];

                // With two companions, the first drives the second-to-last branch and the second
                // drives the last branch.
                if (currentCompanions.ActiveCompanions.Count == 2)
                {
                    if (activeCompanion.GetComponent<CompanionEffects>().IsLinksActiveGetAmount() > 0)
                    {
                        secondBeam.SetActive(true);
                    }

                    if (currentCompanions.ActiveCompanions[1].GetComponent<CompanionEffects>().IsLinksActiveGetAmount() > 0)
                    {
                        thirdBeam.SetActive(true);
                    }                
                }
                else
                {
                    // With one linked companion, its positioning index picks the branch: index 0
                    // lights the second-to-last, any other index the last.
                    if (activeCompanion.GetComponent<CompanionEffects>().IsLinksActiveGetAmount() > 0)
                    {
                        if (activeCompanion.GetComponent<CompanionInitializer>().PositioningIndex == 0)
                        {
                            secondBeam.SetActive(true);
                        }
                        else
                        {
                            thirdBeam.SetActive(true);
                        }
                    }
                }

                // After vfxDelay the second effect is spawned at the target and the link count is
                // read again, so link changes during the delay affect the purify.
                ReferenceSingleton<CoroutineHandler>.Instance.Invoke(vfxDelay, () => 
                {                
                    GameObject secondVfx = GetSecondVFX(GetVFXOwnerPosition(target));

                    ParticleEmissionController secondParticleEmissionController = secondVfx.GetComponent<ParticleEmissionController>();
                    secondParticleEmissionController.SetActive(true);

                    int linkAmount = GetLinkAmount();
                    // The two middle callbacks are null; the final one stops both emitters,
                    // returns both effects to the pool after 0.5 seconds and sets the release SFX
                    // parameter to 1.
                    purifiedLightningAction.SingleTargetCastDefault(target, linkAmount, purifyAmount, source, 

                        null,

                        null,

                        () => 
                        {
                            particleEmissionController.SetActive(false);
                            secondParticleEmissionController.SetActive(false);
                            ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 0.5f);
                            ReferenceSingleton<PoolHandler>.Instance.StoreObject(secondVfx, 0.5f);

                            SetSFXWithParameter("release", 1, true);
                        });
                });
            }
            else
            {
                // Without VFX the cast is immediate and the interaction state is left as it was.
                int amount = GetLinkAmount();
                purifiedLightningAction.SingleTargetCastDefault(target, amount, purifyAmount, source);
            } 
        }

        public EnemyPositionBeamScale GetEnemyPositionBeamScale(GameObject target)
        {
            for (int i = 0; i < enemyPositionBeamScales.Length; i++)
            {
                // Only x and y of the target's position are compared; the first exact match wins,
                // and no match returns null.
                if ((Vector2)target.transform.position == enemyPositionBeamScales[i].enemyPosition)
                {
                    return enemyPositionBeamScales[i];
                }
            }

            return null;
        }

        [Serializable]
        public class EnemyPositionBeamScale
        {
            [SerializeField] private TransformReference enemyPositionTransformReference;
            public float xScaleBeam;
            public float zRotationBeam;

            /// <summary>
            /// Read live from the referenced transform each time, so the match follows that
            /// transform's current position.
            /// </summary>
            public Vector2 enemyPosition => enemyPositionTransformReference.value.position;
        }
    }
}
