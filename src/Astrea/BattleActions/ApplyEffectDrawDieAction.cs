/*
 * Casts a fixed draw of dice and then applies a configured effect action to the target with the
 * cast amount. After both, it spawns a three-second visual effect at the target and plays sound
 * only when effects are enabled.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ApplyEffectDrawDieAction", menuName = "Data/Battle/Battle Actions/Enchantment Actions/ApplyEffectDrawDie Action")]
    public class ApplyEffectDrawDieAction : BattleAction
    {
        [Header("Purify Gain Status Die Action")] 
        [SerializeField] private BattleAction effectAction;
        public BattleAction EffectAction => effectAction;
        [SerializeField] private DrawAction drawAction;
        public DrawAction DrawAction => drawAction;
        [SerializeField] private int drawDiceAmount;
        public int DrawDiceAmount => drawDiceAmount;
        
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // The draw count comes from drawDiceAmount, not from the cast amount, which goes only
            // to the effect. The draw runs first, so the effect is applied after the new dice are
            // drawn.
            drawAction.CastAmount(drawDiceAmount, source);
            effectAction.CastTargetAmount(target, amount, source);
            
            SpawnVFX(GetVFXOwnerPosition(target), 3.0f);
            
            if (IsVFXEnabled())
            {
                PlaySFX();
            }
        }
    }
}
