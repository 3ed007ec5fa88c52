/*
 * Replaces one of the player's companions with a random new companion of the same level, whether
 * the target is alive or broken. CastTarget works out which object holds the alive companion and
 * queues RecycleCompanionCoroutine on the game state manager's action queue. The coroutine
 * overwrites that companion's slot in currentCompanions and reinitializes the companion. It tops
 * up empower based on how many recycles have happened, then asks repairAction to spawn and roll
 * the new dice. GetRandomCompanion builds the candidate pool. The two public GetRuntimeCompanion
 * overloads wrap a random or a given companion in a RuntimeCompanion and mark it discovered if
 * needed.
 */
using GalreNia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RecycleAction", menuName = "Data/Battle/Battle Actions/Hevelius/Recycle Action")]
    public class RecycleAction : BattleAction
    {
        [Header("Companions List")]
        [SerializeField] private CompanionsListsList companionsListsList;

        [SerializeField] private CurrentCompanions currentCompanions;
        
        [SerializeField] private PlayerData playerData;

        [SerializeField] private CompanionRewardStartingEffect companionRewardStartingEffect;

        [SerializeField] private RepairAction repairAction;

        [SerializeField] private HeveliusOmensHandler heveliusOmensHandler;

        [SerializeField] private BattleAction empowerEffectAction;
        [SerializeField] private EmpowerEffect empowerEffect;
        
        /// <summary>
        /// Seconds waited after the VFX before the swap; the wait happens only when VFX is enabled.
        /// </summary>
        [SerializeField] private float delayToRecycle = 1.2f;
                
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // Castable whenever the player owns at least one companion, counting broken ones as
            // well.
            return currentCompanions.RuntimeCompanions.Count > 0;
        }
        
        public override void CastTarget(GameObject target, GameObject source)
        {
            // A target whose parent is named "CompanionBroken" is the broken form. Its alive form
            // is the first child of the grandparent, the same lookup that
            // RepairAction.GetAliveCompanion uses.
            bool isCompanionBroken = target.transform.parent.name == "CompanionBroken";
            
            GameObject companionAliveGameObject = isCompanionBroken ? target.transform.parent.parent.GetFirstChild().gameObject : target;

            // Only an alive target fires its on-break area purify/corrupt effects; the coroutine
            // also counts such a target as broken.
            if (!isCompanionBroken)
            {
                CompanionEffects targetCompanionEffects = target.GetComponent<CompanionEffects>();
                targetCompanionEffects.ActivateAreaPurifyCorruptOnBreakEffects(true);
            }
            
            // The recycle is deferred to the action queue instead of running at once, so it runs
            // in turn with other queued actions.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(RecycleCompanionCoroutine(target, source, isCompanionBroken, companionAliveGameObject));
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        private IEnumerator RecycleCompanionCoroutine(GameObject target, GameObject source, bool isCompanionBroken, GameObject companionAliveGameObject)
        {
            if (IsVFXEnabled())
            {
                PlaySFX();
                SpawnVFX(GetVFXOwnerPosition(target), 5f);
                yield return new WaitForSeconds(delayToRecycle);
            }
            
            // The index is taken from the old runtime companion before its slot is overwritten, so
            // the replacement keeps the same position and level.
            CompanionInitializer companionInitializer = companionAliveGameObject.GetComponent<CompanionInitializer>();
            int companionIndex = currentCompanions.GetCompanionIndex(companionInitializer.RuntimeCompanion);
            int companionLevel = currentCompanions.RuntimeCompanions[companionIndex].CompanionLevel;

            RuntimeCompanion runtimeCompanion = GetRuntimeCompanion(companionLevel, RandomCompanionEnum.RECYCLE);
            currentCompanions.RuntimeCompanions[companionIndex] = runtimeCompanion;
            
            CompanionEffects targetCompanionEffects = companionAliveGameObject.GetComponent<CompanionEffects>();

            var playerDiceHolder = ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder;
            // Counts every recycle; the empower target below is derived from this count.
            playerDiceHolder.RecycledSentinelAmount++;
            
            // A broken companion is revived through repairAction with its old index passed in,
            // because the slot no longer holds the old runtime companion. Full initialization is
            // skipped there because it happens here afterwards. An alive companion is instead
            // counted as broken, fires the energy absorber omen and loses all its effects.
            if (isCompanionBroken)
            {
                repairAction.InitializeCompanion(target, false, companionIndex);
            }
            else
            {
                playerDiceHolder.BrokenSentinelAmount++;
                heveliusOmensHandler.ActivateEnergyAbsorberOmen();
                targetCompanionEffects.RemoveAllEffectsWithCallbacks();
            }
            
            companionInitializer.InitializeCompanionEntirelyWithoutStoreDiceRecycle(runtimeCompanion);

            playerData.CurrentCharacter.CharacterAchievement.NewCompanionAcquired(runtimeCompanion.CompanionData);
            
            // Tops empower up to half the recycle count, rounded down, minus what is already
            // active. Example: on the 5th recycle the target is 2; with 1 empower active, 1 more
            // is cast. On the 1st recycle the target is 0 and nothing is cast.
            int amount = targetCompanionEffects.IsEffectActiveGetAmount(empowerEffect);
            int targetAmountToApply = Mathf.FloorToInt(playerDiceHolder.RecycledSentinelAmount / 2f);

            if (targetAmountToApply > 0)
            {
                empowerEffectAction.CastTargetAmount(companionAliveGameObject, targetAmountToApply - amount, source);
            }
            
            // Recycle mode makes RepairAction stop the old dice movement, clear their discarding
            // flag and remove their trail before the dice roll again.
            repairAction.RecycleActionSpawnCompanionDice(companionAliveGameObject, source);
            
            if (!isCompanionBroken)
            {
                targetCompanionEffects.SetJustRecycled(false);
            }
        }

        /// <summary>
        /// Starts from every companion in every list. It drops those the player already has and
        /// those tied to a character other than the any-character entry or the current character.
        /// RECYCLE also drops its blacklist and, at character level 0, the "UnknownDevice"
        /// companion; IDs are compared with spaces removed. EMULATE drops its own blacklist.
        /// NO_UNKNOWN_DEVICE drops only "UnknownDevice". PopRandom then takes one companion from
        /// what remains.
        /// </summary>
        private CompanionData GetRandomCompanion(RandomCompanionEnum randomCompanionEnum)
        {
            List<CompanionData> allCompanions = new List<CompanionData>();
            
            for (int i = 0; i < companionsListsList.CompanionsLists.Length; i++)
            {
                allCompanions.AddRange(companionsListsList.CompanionsLists[i].Companions);
            }
            
            allCompanions.RemoveAll(companion => currentCompanions.PlayerHasCompanion(companion));
            
            allCompanions.RemoveAll(companion => companion.Character != playerData.AnyCharacter && companion.Character != playerData.CurrentCharacter);

            if (randomCompanionEnum == RandomCompanionEnum.RECYCLE)
            {
                allCompanions.RemoveAll(companion => companionsListsList.CompanionsThatCantBePickedOnRecycleAction.Contains(companion));

                if (playerData.CurrentCharacter.GetCharacterLevel() == 0)
                {
                    allCompanions.RemoveAll(companion => companion.CompanionID.Replace(" ", "") == "UnknownDevice");
                }
            }
            else if (randomCompanionEnum == RandomCompanionEnum.EMULATE)
            {
                allCompanions.RemoveAll(companion => companionsListsList.CompanionsThatCantBePickedOnEmulate.Contains(companion));
            }
            else if (randomCompanionEnum == RandomCompanionEnum.NO_UNKNOWN_DEVICE)
            {
                allCompanions.RemoveAll(companion => companion.CompanionID.Replace(" ", "") == "UnknownDevice");
            }
            
            return allCompanions.PopRandom();
        }
        
        /// <summary>
        /// Marks the random pick as discovered if it is undiscovered. If the starting-effects table
        /// has entries for this level, it adds one of them at random. companionLevel indexes
        /// CompanionRewardStartingEffects directly, so it must be a valid index into that array.
        /// </summary>
        public RuntimeCompanion GetRuntimeCompanion(int companionLevel, RandomCompanionEnum randomCompanionEnum)
        {
            CompanionData companionData = GetRandomCompanion(randomCompanionEnum);

            if (companionData.CompendiumItemState == CompendiumItemState.Undiscovered)
            {
                List<CompanionData> companionDatas = new List<CompanionData>();
                companionDatas.Add(companionData);
                companionsListsList.SentinelsDiscovered(companionDatas);    
            }

            RuntimeCompanion runtimeCompanion = new RuntimeCompanion(companionData, companionLevel);

            var companionRewardStartingEffects = companionRewardStartingEffect.CompanionRewardStartingEffects[companionLevel].StartingEffects;

            if(companionRewardStartingEffects.Length > 0)
            {
                runtimeCompanion.AddStartingEffect(companionRewardStartingEffects.PickRandom());   
            }

            return runtimeCompanion;
        }

        /// <summary>
        /// Same as the random overload, but the caller chooses the companion and no starting effect
        /// is added.
        /// </summary>
        public RuntimeCompanion GetRuntimeCompanion(int companionLevel, CompanionData companionData)
        {
            CompanionData chosenCompanionData = companionData;
            
            if (chosenCompanionData.CompendiumItemState == CompendiumItemState.Undiscovered)
            {
                List<CompanionData> companionDatas = new List<CompanionData>();
                companionDatas.Add(chosenCompanionData);
                companionsListsList.SentinelsDiscovered(companionDatas);
            }

            return new RuntimeCompanion(chosenCompanionData, companionLevel);
        }
    }
}
