/*
 * Rewrites dice faces on targets: each target blinks, and its dice faces are transfigured into a
 * configured action with a configured value. With VFX on, a sound plays and one particle follower
 * is attached to each die instance the transfiguration returns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ReshapeAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Reshape Action")]
    public class ReshapeAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField] private BattleAction actionToTransfigure;
        [SerializeField] private int actionValue;

        public BattleAction ActionToTransfigure => actionToTransfigure;
        public int ActionValue => actionValue;

        
        public override void AreaCastTarget(List<GameObject> targets, GameObject source)
        {
            // An area cast repeats the single-target cast for each target in list order, so the
            // blink, the sound and the particles happen once per target.
            for (int i = 0; i < targets.Count; i++)
            {
                CastTarget(targets[i], source);
            }
        }
        
        public override void CastTarget(GameObject target, GameObject source)
        {
            target.GetComponent<SpriteControl>().OnBlink();
            List<DiceInstance> diceInstances = target.GetComponent<UnitsDiceActivation>().TransfigureDiceFace(actionToTransfigure, actionValue);
            if (IsVFXEnabled())
            {
                PlaySFX();
                for (int i = 0; i < diceInstances.Count; i++)
                {
                    GetVFX(4f).GetComponent<ParticleFollower>().Initialize(diceInstances[i]);    
                }
            }
         
        }
    }
}
