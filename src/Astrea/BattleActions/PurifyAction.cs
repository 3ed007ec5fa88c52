/*
 * Purifies one or more targets through several entry points. They differ in the modifier passed to
 * each target's corruption stats, in whether the cast counts as chanting, and in whether it may
 * switch the game to the actions-queue state. All but the effect-based area purify go through
 * DefaultCast, which computes one modified amount, lets a callback purify each target with it,
 * then plays SFX, fires player omens and ticks minimize. Player sources run the full modifier
 * chain and change soul heat; companion sources only roll a critical, and only while the hive
 * module omen is active.
 */
using System.Collections.Generic;
using GalreNia;
using GalreNia.VFXElements;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PurifyAction", menuName = "Data/Battle/Battle Actions/Purification Actions/Purify Action")]
    public class PurifyAction : BattleAction
    {
        /// <summary>
        /// Source of the player's start and blazar-disk modifiers and of the omens fired after
        /// player purifies.
        /// </summary>
        [Header("Player Omen")]
        [SerializeField]
        private PurifyOmensHandler purifyOmensHandler;

        /// <summary>
        /// Brackets casts with the safe-critical omen and gates both the second random target and
        /// companion criticals.
        /// </summary>
        [SerializeField]
        private AustraOmensHandler austraOmensHandler;

        [Header("Soul Heat")]
        [SerializeField]
        private SoulHeat soulHeat;

        /// <summary>
        /// Switches CastTargetAmount to the random modifier and allows a second target.
        /// </summary>
        [Header("Random purify")]
        [SerializeField]
        private bool randomPurify;

        private BattleHandler battleHandler => ReferenceSingleton<BattleHandler>.Instance;
        private GameObject playerGameObject => battleHandler.PlayerGameObject;

        /// <summary>
        /// With randomPurify off, this is one plain purify. With it on, the target gets the random
        /// modifier, and if the apian lamp omen is active the battle handler's second random target
        /// is purified as well. That second cast repeats the whole modifier pass, so soul heat
        /// changes twice.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int purifyAmount, GameObject source)
        {
            SingleTargetCast(target, purifyAmount, source, randomPurify ? CorruptionPurifyModifierEnum.RANDOMPURIFYRANDOMCONFUSE : CorruptionPurifyModifierEnum.NONE);
            if (!randomPurify || !austraOmensHandler.ApianLampOmenDataActive)
            {
                return;
            }
            SingleTargetCast(ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget, purifyAmount, source, CorruptionPurifyModifierEnum.RANDOMPURIFYRANDOMCONFUSE);
        }

        /// <summary>
        /// Turns the safe-critical omen on only for player sources but off after every cast, so the
        /// omen covers the critical roll inside DefaultCast.
        /// </summary>
        private void SingleTargetCast(GameObject target, int purifyAmount, GameObject source,
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            if (battleHandler.IsSourcePlayer(source))
            {
                austraOmensHandler.ActivateSafeCriticalOmen();
            }

            List<GameObject> targets = new List<GameObject> {target};

            // False marks a non-chanting purify, so the modifier pass may strip the player's
            // chanting effect.
            DefaultCast(purifyAmount, targets, source, (modifiedPurifyAmount) =>
            {
                CheckIfSecondActionIsDrawActionIfNotTryTryEnterActionQueueState();
                DefaultCastAction(target, modifiedPurifyAmount, source, corruptionPurifyModifierEnum);
            }, false);
            
            austraOmensHandler.DeactivateSafeCriticalOmen();
        }

        /// <summary>
        /// Enters the actions-queue state in every case except one: the current action has a second
        /// action named DrawAction whose player cast condition passes, and then the state is left
        /// alone. No current action, no second action, or any other second action all enter the
        /// queue.
        /// </summary>
        private void CheckIfSecondActionIsDrawActionIfNotTryTryEnterActionQueueState()
        {
            if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance != null)
            {
                var actionFace = ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance.ActionFace;
                if (actionFace.EnableSecondAction)
                {
                    if (actionFace.SecondBattleAction.name != "DrawAction")
                    {
                        TryEnterActionQueueState();
                        return;
                    }
                    if (!actionFace.SecondBattleAction.CheckConditionToBeCasted(true, DiceOwnerEnum.PLAYER))
                    {
                        TryEnterActionQueueState();
                    }
                }
                else
                {
                    TryEnterActionQueueState();
                }
            }
            else
            {
                TryEnterActionQueueState();
            }
        }

        /// <summary>
        /// Does nothing while the draw-dice state is current, so a purify during that state leaves
        /// it unchanged. Otherwise it enqueues the standard purify/corrupt coroutine and switches
        /// to the actions queue.
        /// </summary>
        private void TryEnterActionQueueState()
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            if (gameStateManager.CurrentState == gameStateManager.DrawDiceState)
            {
                return;
            }
            
            gameStateManager.ActionsQueueState.EnqueueNormalPurifyCorruptCoroutineAction();
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }

        /// <summary>
        /// Pierce modifier, with no second random target.
        /// </summary>
        public void CastTargetAmountPierce(GameObject target, int purifyAmount, GameObject source)
        {
            SingleTargetCast(target, purifyAmount, source, CorruptionPurifyModifierEnum.PIERCE);
        }

        /// <summary>
        /// Runs the modifier pass and the after-effects, but neither the safe-critical bracket nor
        /// the queue-state check.
        /// </summary>
        public void CastTargetAmountXTime(GameObject target, int purifyAmount, GameObject source)
        {
            List<GameObject> targets = new List<GameObject> {target};

            DefaultCast(purifyAmount, targets, source, (modifiedPurifyAmount) =>
            {
                DefaultCastAction(target, modifiedPurifyAmount, source);
            }, false);
        }

        /// <summary>
        /// Matches SingleTargetCast without a modifier, except that chanting is true, so the
        /// player's chanting effect is never removed here.
        /// </summary>
        public void CastTargetAmountChanting(GameObject target, int purifyAmount, GameObject source)
        {
            if (battleHandler.IsSourcePlayer(source))
            {
                austraOmensHandler.ActivateSafeCriticalOmen();
            }

            List<GameObject> targets = new List<GameObject> {target};

            DefaultCast(purifyAmount, targets, source, delegate(int modifiedPurifyAmount)
            {
                CheckIfSecondActionIsDrawActionIfNotTryTryEnterActionQueueState();
                DefaultCastAction(target, modifiedPurifyAmount, source);
            }, true);
            
            austraOmensHandler.DeactivateSafeCriticalOmen();
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int purifyAmount, GameObject source)
        {
            AreaTargetCast(targets, purifyAmount, source);
        }

        /// <summary>
        /// One amount is computed for the whole list. The modifier pass, soul heat change, critical
        /// roll and queue check each happen once per cast, and every target receives the same
        /// value.
        /// </summary>
        private void AreaTargetCast(List<GameObject> targets, int purifyAmount, GameObject source,
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            if (battleHandler.IsSourcePlayer(source))
            {
                austraOmensHandler.ActivateSafeCriticalOmen();
            }

            DefaultCast(purifyAmount, targets, source, delegate(int modifiedPurifyAmount)
            {
                CheckIfSecondActionIsDrawActionIfNotTryTryEnterActionQueueState();
                for (int i = 0; i < targets.Count; i++)
                {
                    DefaultCastAction(targets[i], modifiedPurifyAmount, source, corruptionPurifyModifierEnum);
                }
            }, false);
            
            austraOmensHandler.DeactivateSafeCriticalOmen();
        }

        public void AreaCastTargetAmountPierce(List<GameObject> targets, int purifyAmount, GameObject source)
        {
            AreaTargetCast(targets, purifyAmount, source, CorruptionPurifyModifierEnum.PIERCE);
        }

        /// <summary>
        /// Area form of the X-time path, with no safe-critical bracket and no queue check.
        /// </summary>
        public void AreaCastTargetAmountXTime(List<GameObject> targets, int purifyAmount, GameObject source)
        {
            DefaultCast(purifyAmount, targets, source, delegate(int modifiedPurifyAmount)
            {
                for (int i = 0; i < targets.Count; i++)
                {
                    DefaultCastAction(targets[i], modifiedPurifyAmount, source);
                }
            }, false);
        }

        /// <summary>
        /// Area chanting purify: the chanting flag is set and the queue check runs, but there is no
        /// safe-critical bracket.
        /// </summary>
        public void AreaCastTargetAmountChanting(List<GameObject> targets, int purifyAmount, GameObject source)
        {
            DefaultCast(purifyAmount, targets, source, delegate(int modifiedPurifyAmount)
            {
                CheckIfSecondActionIsDrawActionIfNotTryTryEnterActionQueueState();
                for (int i = 0; i < targets.Count; i++)
                {
                    DefaultCastAction(targets[i], modifiedPurifyAmount, source);
                }
            }, true);
        }

        /// <summary>
        /// Gives each target its own amount by indexing purifyAmounts by target position, so the
        /// list needs an entry for every target. Soul heat changes once up front. The blazar-disk
        /// result for an input of 1 multiplies every amount; for example, a result of 2 doubles
        /// each one, and non-player sources use 1.
        /// </summary>
        public void AreaTargetCastEffectBasedAreaPurify(List<GameObject> targets, List<int> purifyAmounts, GameObject source)
        {
            CheckIfSecondActionIsDrawActionIfNotTryTryEnterActionQueueState();
            
            if (battleHandler.IsSourcePlayer(source))
            {
                soulHeat.ModifySoulHeat();
            }
            
            int blazarDiskModifier = battleHandler.IsSourcePlayer(source) ? purifyOmensHandler.OnPlayerDealPurifyBlazarDiskModifier(1) : 1;

            List<int> modifiedPurifyAmounts = new List<int>();
            for (int i = 0; i < purifyAmounts.Count; i++)
            {
                // Passing effectBasedAreaPurify as true keeps the pass from repeating soul heat
                // and blazar disk. The start modifiers, critical roll and chanting removal still
                // run once per amount.
                modifiedPurifyAmounts.Add(GetModifiedPurifyAmount(purifyAmounts[i], false, true, source) * blazarDiskModifier);
            }
            
            for (int i = 0; i < targets.Count; i++)
            {
                DefaultCastAction(targets[i], modifiedPurifyAmounts[i], source);
            }
            
            PlaySFXPlayerDealPurifyOmensAnMinimize(targets, source);
        }

        /// <summary>
        /// All targets are purified through the callback before SFX, omens and minimize run.
        /// </summary>
        private void DefaultCast(int purifyAmount, List<GameObject> targets, GameObject source, System.Action<int> defaultCastAction, bool chanting = false)
        {
            int modifiedPurifyAmount = purifyAmount;
            modifiedPurifyAmount = GetModifiedPurifyAmount(purifyAmount, chanting, false, source);
            
            defaultCastAction.Invoke(modifiedPurifyAmount);
            PlaySFXPlayerDealPurifyOmensAnMinimize(targets, source);
        }

        /// <summary>
        /// Player order: start modifiers, frenzy doubling, flat fire breath, bloody-solstice
        /// doubling, soul heat, chanting removal, blazar disk, critical. For example, base 2 with
        /// frenzy, fire breath 1 and bloody solstice, other steps unchanged, goes 2 to 4 to 5 to
        /// 10. Only player and companion sources are modified; any other source returns the amount
        /// as given.
        /// </summary>
        private int GetModifiedPurifyAmount(int purifyAmount, bool chanting, bool effectBasedAreaPurify, GameObject source)
        {
            int modifiedPurifyAmount = purifyAmount;

            if (battleHandler.IsSourcePlayer(source))
            {
                modifiedPurifyAmount = purifyOmensHandler.OnPlayerDealPurifyStartModifiers(modifiedPurifyAmount);
                modifiedPurifyAmount = CheckFrenzy(modifiedPurifyAmount);
                modifiedPurifyAmount = CheckFireBreath(modifiedPurifyAmount);
                modifiedPurifyAmount = CheckBloodySolstice(modifiedPurifyAmount);
                
                if (!effectBasedAreaPurify)
                {
                    soulHeat.ModifySoulHeat();
                }
            
                IsPlayerChantingCheckIfRemove(chanting);
            
                if (!effectBasedAreaPurify)
                {
                    modifiedPurifyAmount = purifyOmensHandler.OnPlayerDealPurifyBlazarDiskModifier(modifiedPurifyAmount);
                }

                modifiedPurifyAmount = CheckCritical(modifiedPurifyAmount);
            }

            if (battleHandler.IsSourceCompanions(source))
            {
                if (austraOmensHandler.HiveModuleOmenActive)
                {
                    modifiedPurifyAmount = CheckCritical(modifiedPurifyAmount, source);
                }
            }

            return modifiedPurifyAmount;
        }

        /// <summary>
        /// Shared ending for every path, run once per cast rather than once per target.
        /// </summary>
        private void PlaySFXPlayerDealPurifyOmensAnMinimize(List<GameObject> targets, GameObject source)
        {
            PlaySFX();
            ActivateOnPlayerDealPurifyOmens(source, targets);
            CheckMinimizeOnPlayer(source);
        }

        private void CheckMinimizeOnPlayer(GameObject source)
        {
            if (battleHandler.IsSourcePlayer(source))
            {
                playerGameObject.GetComponent<PlayerEffects>().IsMinimizeEffectActiveAndDecreaseEffect();
            }
        }
        
        /// <summary>
        /// Always evaluated on the player's effects; companion calls pass their source, player
        /// calls pass none.
        /// </summary>
        private int CheckCritical(int purifyAmount, GameObject source = null)
        {
            return playerGameObject.GetComponent<PlayerEffects>().IsPlayerCriticalCheckCritical(purifyAmount, false, false, source);
        }

        private int CheckFrenzy(int purifyAmount)
        {
            if (playerGameObject.GetComponent<PlayerEffects>().IsPlayerFrenzy())
            {
                return purifyAmount * 2;
            }
            
            return purifyAmount;
        }

        /// <summary>
        /// Because this bonus is flat, it is not doubled by frenzy but is doubled by bloody
        /// solstice.
        /// </summary>
        private int CheckFireBreath(int purifyAmount)
        {
            return purifyAmount + playerGameObject.GetComponent<PlayerEffects>().IsPlayerFireBreathGetAmount();
        }

        private int CheckBloodySolstice(int purifyAmount)
        {
            if (playerGameObject.GetComponent<PlayerEffects>().IsPlayerBloodySolstice())
            {
                return purifyAmount * 2;
            }
            
            return purifyAmount;
        }

        /// <summary>
        /// Chanting casts never remove the effect. Other purifies remove it unless the late current
        /// action is a rune, or a die whose tier asset name contains Starter.
        /// </summary>
        public void IsPlayerChantingCheckIfRemove(bool chanting)
        {
            if (!chanting)
            {
                if (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance != null)
                {
                    if (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance is DiceInstance diceInstance)
                    {
                        if (diceInstance.Dice.DiceTier.name.Contains("Starter"))
                        {
                            return;
                        }
                    }
                    else if (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance is RuneInstance)
                    {
                        return;
                    }
                }
                
                playerGameObject.GetComponent<PlayerEffects>().IsPlayerChantingActiveRemove();
            }
        }

        /// <summary>
        /// Fires the general omen for each player cast, and the enemy omen once if at least one
        /// target is an enemy, whatever its position in the list.
        /// </summary>
        private void ActivateOnPlayerDealPurifyOmens(GameObject source, List<GameObject> targets)
        {
            if (battleHandler.IsSourcePlayer(source))
            {
                purifyOmensHandler.OnPlayerDealPurify();

                bool isFirstEnemyOnTargetList = false;
                for (int i = 0; i < targets.Count; i++)
                {
                    if (battleHandler.IsTargetEnemy(targets[i]))
                    {
                        isFirstEnemyOnTargetList = true;
                        break;
                    }
                }

                if (isFirstEnemyOnTargetList)
                {
                    purifyOmensHandler.OnPlayerDealPurifyOnEnemies();
                }
            }
        }

        /// <summary>
        /// Per-target order: chakram relief, VFX, sentinel omen, then the purify on the target's
        /// CorruptionStats, which must be present.
        /// </summary>
        private void DefaultCastAction(GameObject target, int modifiedPurifyAmount, GameObject source,
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            CheckFlammableChakram(target, source);
            SpawnVFX(GetVFXOwnerPosition(target));
            ActivateOnPlayerDealPurifyOmensMultipleActivationAtOnce(target, source);
            target.GetComponent<CorruptionStats>().Purify(modifiedPurifyAmount, source, corruptionPurifyModifierEnum);
        }

        private void CheckFlammableChakram(GameObject target, GameObject source)
        {
            if (battleHandler.IsSourcePlayer(source))
            {
                playerGameObject.GetComponent<PlayerEffects>().IsFlammableChakramActiveApplyRelief(target);
            }
        }
        
        /// <summary>
        /// Fires once per sentinel target, so an area purify over two sentinels fires it twice.
        /// </summary>
        private void ActivateOnPlayerDealPurifyOmensMultipleActivationAtOnce(GameObject target, GameObject source)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) && ReferenceSingleton<BattleHandler>.Instance.IsTargetSentinel(target))
            {
                purifyOmensHandler.OnPlayerDealPurifyOnSentinels();
            }
        }
    }
}
