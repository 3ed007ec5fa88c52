/*
 * Resolves each target as either a purify or a corrupt by a random percent roll against a purify
 * chance. The chance starts at startingPurifyChanceAmount. For player casts outside the
 * unlockables state, brilliance raises it up to a cap of 100, and then Iridescent Light or Doubt
 * Dispeller may override it. Single and area casts share three steps: compute the chance once,
 * roll for each target, then clear the critical flags. Player casts also check an achievement and
 * set the critical confuse multiplier flag before rolling.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ConfuseAction", menuName = "Data/Battle/Battle Actions/Purification Actions/Confuse Action")]
    public class ConfuseAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField] private CorruptAction corruptAction;
        [SerializeField] private PurifyAction purifyAction;
        
        [SerializeField] private int startingPurifyChanceAmount = 50;

        [SerializeField] private AchievementData bettingHighAchievementData;

        [SerializeField] private CriticalEffect criticalEffect;

        private PlayerEffects playerEffects => ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
        
        public override void AreaCastTargetAmount(List<GameObject> target, int amount, GameObject source)
        {
            // The chance is computed once, so all targets share it but each rolls on its own. The
            // player-only side effects also run once per area cast.
            int purifyChanceAmount = BeforeDefaultCastGetPurifyChanceAmount(amount, source);

            for (int i = 0; i < target.Count; i++)
            {
                DefaultCast(target[i], amount, source, purifyChanceAmount);
            }

            AfterDefaultCast();
        }
        private void CheckBettingHighAustraAchievement(int amount, GameObject source, int purifyChanceAmount)
        {
            // Unlocks only for player casts whose final chance equals the unmodified starting
            // value and whose amount reaches the achievement threshold. For example, starting 50
            // with no brilliance and no override qualifies.
            if (bettingHighAchievementData.CharacterCheck() && !bettingHighAchievementData.IsUnlocked() && ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) && purifyChanceAmount == startingPurifyChanceAmount && amount >= bettingHighAchievementData.AchievementVariableAmount)
            {
                bettingHighAchievementData.Unlock();
            }
        }
        
        public bool IsPlayerConfuse(GameObject source)
        {
            bool playerConfuse = false;
            
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
            {
                playerConfuse = true;
            }

            return playerConfuse;
        }

        /// <summary>
        /// The description flag is only forwarded to the brilliance query. With a start of 50,
        /// brilliance 30 gives 80, and brilliance 70 gives min(100, 120) = 100. Non-player casts
        /// and the unlockables state keep the starting value.
        /// </summary>
        public int GetPurifyChanceAmount(bool playerConfuse, bool description = false)
        {
            int purifyChanceAmount = startingPurifyChanceAmount;
            if (playerConfuse && !ReferenceSingleton<GameStateManager>.Instance.IsOnPlayerUnlockablesState) 
            {
                var brillianceAmount = playerEffects.IsPlayerBrillianceGetAmount(description);
                purifyChanceAmount = Mathf.Min(100, startingPurifyChanceAmount + brillianceAmount);
            }
            return purifyChanceAmount;
        }

        public string GetBrillianceModifierText(bool playerConfuse)
        {
            // GameStateManager is null-checked here, so the text can be built without it. For
            // example, a start of 50 with brilliance 30 yields "80(50+30)", while zero brilliance
            // yields just "50".
            if (ReferenceSingleton<GameStateManager>.Instance != null && ReferenceSingleton<GameStateManager>.Instance.IsOnPlayerUnlockablesState) 
            {
                return startingPurifyChanceAmount.ToString();
            }

            if (playerConfuse)
            {
                int brillianceAmount = playerEffects.IsPlayerBrillianceGetAmount();

                if (brillianceAmount > 0)
                {
                    return (startingPurifyChanceAmount + brillianceAmount) + $"({startingPurifyChanceAmount}+{brillianceAmount})";
                }

                return startingPurifyChanceAmount.ToString();
            }
            
            return startingPurifyChanceAmount.ToString();
        }
        
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            int purifyChanceAmount = BeforeDefaultCastGetPurifyChanceAmount(amount, source);

            DefaultCast(target, amount, source, purifyChanceAmount);
            
            AfterDefaultCast();
        }

        /// <summary>
        /// A positive Iridescent Light percentage replaces the chance outright, so it can lower it
        /// as well as raise it. Only when that is zero or less does Doubt Dispeller force 100.
        /// </summary>
        private int CheckConfuseModifyingEffectsAndGetPurifyChanceAmount(int purifyChanceAmount, GameObject source)
        {
            //Check player effects on attack
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
            {
                var purifyPercentageAmount = playerEffects.IsPlayerIridescentLightActivateItGetPurifyPercentageAmount();
                if (purifyPercentageAmount > 0)
                {
                    purifyChanceAmount = purifyPercentageAmount;
                }
                else if (playerEffects.IsPlayerDoubtDispellerDecreaseEffect())
                {
                    purifyChanceAmount = 100;
                }
            }

            return purifyChanceAmount;
        }

        private void DefaultCast(GameObject target, int amount, GameObject source, int purifyChanceAmount)
        {
            // A successful roll purifies and a failed one corrupts, both with the same amount and
            // source.
            if (RandomUtilities.RandomChance(purifyChanceAmount))
            {
                purifyAction.CastTargetAmount(target, amount, source);
            }
            else
            {
                corruptAction.CastTargetAmount(target, amount, source);
            }
        }
        
        private int BeforeDefaultCastGetPurifyChanceAmount(int amount, GameObject source)
        {
            //PlayerConfuse
            bool playerConfuse = IsPlayerConfuse(source);
            int purifyChanceAmount = GetPurifyChanceAmount(playerConfuse);
            // The order matters. The overrides run first, so the achievement check sees the final
            // chance. The Iridescent Light activation and the critical flag come after that check.
            if (playerConfuse)
            {
                purifyChanceAmount = CheckConfuseModifyingEffectsAndGetPurifyChanceAmount(purifyChanceAmount, source);
                CheckBettingHighAustraAchievement(amount, source, purifyChanceAmount);

                //Only for Player attacks
                playerEffects.IsPlayerIridescentLightActivateIt();
                // Set only for player casts. AfterDefaultCast then checks and removes the
                // multiplier effect once the targets are resolved.
                criticalEffect.CriticalMultiplierConfuseAction = true;
            }

            return purifyChanceAmount;
        }

        private void AfterDefaultCast()
        {
            // Runs after every cast, player or not, so neither critical flag carries into the next
            // cast.
            criticalEffect.CriticalIridescentLight = false;
            criticalEffect.CheckConfuseCriticalAndRemoveCriticalMultiplierConfuseEffect();
        }
    }
}
