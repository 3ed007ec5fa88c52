/*
 * Player-side layer over the shared unit effect system: it sets up the character's starting
 * effects, adds player-only effects to the turn hooks, and gives battle code small queries for
 * single effects. Every query reads or consumes stacks through the inherited effect helpers, using
 * effect assets from the player effects list or the shared effects list. Turn hooks run each check
 * in a fixed order, collect its bool result, and report whether any of them fired. A few effects
 * also reach outside this class: omen handlers, corrupted animals, the dice holder and the runes
 * panel. An end-of-battle reset removes all effects and adds the starting set back a few frames
 * later.
 */
using System.Collections.Generic;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using RewiredConsts;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class PlayerEffects : UnitEffects
    {
        [Header("Player Data")]
        [SerializeField] PlayerData playerData;
        [Header("Player Effects List")]
        [SerializeField] PlayerEffectsList playerEffectsList;
        [Header("Player Dice Holder")]
        [SerializeField] PlayerDiceHolder playerDiceHolder;
        [Header("Runes Panel")]
        [SerializeField] GameObjectReference runesPanelReference;
        /// <summary>
        /// Parent transform for the character's optional starting prefab, spawned in Initialize.
        /// </summary>
        [SerializeField] GameObjectReference playerGameObjectReference;
        [Header("Omens")]
        [SerializeField] HeveliusOmensHandler heveliusOmensHandler;
        [SerializeField] MiscOmensHandler miscOmensHandler;
        [Header("References")]
        [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals;
        [Header("Game Events")]
        [SerializeField] VoidEvent OnEndPlayerTurn;
        /// <summary>
        /// Public flag that other code can set; nothing in this class reads or writes it.
        /// </summary>
        public bool ForceCriticalAttempt=false;

        public GameObjectReference RunesPanelReference
        {
            get { return runesPanelReference; }
        }

        /// <summary>
        /// Bonus added to the Sands of Time stack count on the next CheckSandsOfTime. It is cleared
        /// only when that check actually runs.
        /// </summary>
        private int sandsOfTimeExtraChance=0;
        public int SandsOfTimeExtraChance => sandsOfTimeExtraChance;
        #region Initialize
        /// <summary>
        /// Sets up the player's effects at the start of a run. Any leftover entries in
        /// activeEffectsList are cleared without callbacks, so starting effects are never stacked
        /// on top of stale ones. The character's starting prefab is then spawned under the player
        /// object if it is enabled. Finally, the joystick detail input gets the character's config,
        /// or null when the character disables it.
        /// </summary>
        public void Initialize()
        {
            if (activeEffectsList.Count > 0)
            {
                Debug.Log("-----------------PLAYER EFFECTS Initialize: activeEffectsList.Count > 0 when it shouldnt, cleaning it-----------------------");
                activeEffectsList.Clear();
            }
            AddStartingEffects();
            if (playerData.CurrentCharacter.EnableStartingPrefab)
            {
                Instantiate(playerData.CurrentCharacter.StartingPrefab, playerGameObjectReference.value.transform);
            }

            unitEffectsJoystickInput.InitializeUnitDetailJoystickInput(playerData.CurrentCharacter.EnableUnitDetailJoystickInput ? playerData.CurrentCharacter.UnitDetailJoystickInput : null);
        }
        /// <summary>
        /// Resets effects after a battle. Order matters: end-of-battle remove callbacks run first,
        /// while the effects are still present. All effects are then dropped without a second round
        /// of callbacks, and any remainder is force-cleared. Soul heat is reset too. Starting
        /// effects are re-added only after three frames on this component, so anything that checks
        /// effects in those frames sees none of them.
        /// </summary>
        public void EndOfBattleInitialize()
        {
            ActivateOnRemoveEffectEndOfBattleCallback();
            RemoveAllEffectWithoutCallbacks();
            if (activeEffectsList.Count > 0)
            {
                Debug.Log("-----------------PLAYER EFFECTS EndOfBattleInitialize: activeEffectsList.Count > 0 when it shouldnt, cleaning it-----------------------");
                activeEffectsList.Clear();
            }

            playerEffectsList.SoulHeat.ResetSoulHeat(false, false);
            InvokeAlternatives.InvokeAfterMultipleFrames
                (
                    this, 3, 
                    ()=> { 
                        AddStartingEffects();
                    }
                );
        }

        /// <summary>
        /// Adds each starting effect of the current character with its configured amount, using the
        /// same flags as Initialize. An empty StartingEffects array adds nothing.
        /// </summary>
        private void AddStartingEffects()
        {
            for (int i = 0; i < playerData.CurrentCharacter.StartingEffects.Length; i++)
            {
                StartingEffect startingEffect = playerData.CurrentCharacter.StartingEffects[i];
                AddEffect(startingEffect.Effect, startingEffect.EffectAmount,false,true);
            }
        }

        #endregion

        #region Shield/Barrier
        /// <summary>
        /// Decides how a hit takes the player's light shield. Nothing happens unless some shield is
        /// present; in that case false is returned and Fortify is left untouched. Fortify is
        /// checked first: one of its stacks is consumed instead of the shield, and false is
        /// returned. Otherwise, with the Glowing Reactor omen, only half the shield (rounded up) is
        /// removed and true is returned. Without either, the base removal applies.
        /// </summary>
        public override bool RemoveLightShield()
        {
            List<bool> booleans = new List<bool>();
            int lightShieldAmount = IsEffectActiveGetAmount(effectsList.LightShieldEffect,false);
            if (lightShieldAmount > 0)
            {
                if (IsEffectActiveAndDecreaseEffect(effectsList.FortifyEffect, 1))
                {
                    return false;
                }  
                if (heveliusOmensHandler.IsGlowingReactorOmenActive())
                {

                    // Rounded-up half of the shield. For example, 5 stacks lose ceil(2.5) = 3 and
                    // 1 stack loses 1, so a lone stack is still removed completely.
                    DecreaseEffect(effectsList.LightShieldEffect, Mathf.CeilToInt(lightShieldAmount / 2f));
                    return true;
                }
                
                return base.RemoveLightShield();
            }

            return false;
        }
        #endregion

        #region OnEffect Override

        /// <summary>
        /// Runs start-of-turn effects, base ones first and then player ones. Each call's result is
        /// appended to the list instead of being combined with ||, so every check runs even after
        /// one has returned true. The method returns true if any check returned true.
        /// </summary>
        public override bool OnStartTurnEffects()
        {
            List<bool> effects = new List<bool>();
            effects.Add(base.OnStartTurnEffects());

            effects.Add(IsEffectActiveWithActivation(playerEffectsList.SilencedEffect, false));
            effects.Add(IsEffectActiveWithActivation(playerEffectsList.ParalyzeEffect, true));
            effects.Add(IsEffectActive(playerEffectsList.PlayerBoostEffect, true));
            effects.Add(IsEffectActiveWithActivation(playerEffectsList.FrenzyNextTurnEffect, false, false));
            effects.Add(IsEffectActiveWithActivation(playerEffectsList.HurricaneNextTurnEffect, false));

            // Soul heat is reset between the Hurricane and Bloody Solstice checks, so Bloody
            // Solstice and the later checks see the reset value.
            playerEffectsList.SoulHeat.ResetSoulHeat(true, false);
            effects.Add(IsEffectActiveWithActivation(playerEffectsList.BloodySolsticeNextTurnEffect, false));

            effects.Add(IsEffectActiveWithActivation(playerEffectsList.ConcentrationEffect, true));
            // Flammable Chakram and Soul Stigma are halved at turn start rather than decreased by
            // one.
            effects.Add(IsEffectActiveAndDecreaseEffectByHalf(playerEffectsList.FlammableChakramEffect,true));
            effects.Add(IsEffectActiveAndDecreaseEffectByHalf(playerEffectsList.SoulStigmaEffect, true));

            // Corrupted animals with a silencing aura are checked each turn start, and their
            // result counts toward the return value.
            effects.Add(currentCorruptedAnimals.IsCorruptedAnimalWithSilencingAuraWithActivation());

            return effects.Contains(true);
        }

        /// <summary>
        /// End-of-turn stack decay. Most player effects lose one stack, while Charging Antennas is
        /// halved. Every call runs, and the method returns true if any reported a change.
        /// </summary>
        public override bool OnEndTurnDecreaseEffects()
        {
            List<bool> effects = new List<bool>();
            effects.Add(base.OnEndTurnDecreaseEffects());

            effects.Add(IsEffectActiveAndDecreaseEffect(playerEffectsList.SilencedEffect, 1));
            effects.Add(IsEffectActiveAndDecreaseEffect(playerEffectsList.StunnedEffect, 1));
            effects.Add(IsEffectActiveAndDecreaseEffect(playerEffectsList.ReefSongEffect, 1));
            effects.Add(IsEffectActiveAndDecreaseEffect(playerEffectsList.IridescentLightEffect, 1));
            effects.Add(IsEffectActiveAndDecreaseEffectByHalf(playerEffectsList.ChargingAntennasEffect));
            effects.Add(IsEffectActiveAndDecreaseEffect(playerEffectsList.VowReinforcementEffect, 1));
            effects.Add(IsEffectActiveAndDecreaseEffect(playerEffectsList.ShootingStarEnhanceEffect, 1));

            return effects.Contains(true);
        }

        /// <summary>
        /// End-of-turn effects. Shadow Mantle is removed and Unholy Mist activated before the base
        /// hook runs. Player effects follow, and the Decrease Empower and Frenzy Active effects are
        /// removed. The end-of-player-turn event is raised only after all of these have been
        /// processed, so listeners see the post-turn state.
        /// </summary>
        public override bool OnEndTurnEffects()
        {
            List<bool> effects = new List<bool>();

            RemoveEffect(effectsList.ShadowMantleEffect);
            effects.Add(IsEffectActiveWithActivation(effectsList.UnholyMistEffect, true));
            effects.Add(base.OnEndTurnEffects());

            effects.Add(IsEffectActiveWithActivation(playerEffectsList.InspiredEffect, false));
            effects.Add(IsEffectActiveWithActivation(playerEffectsList.ForcefulStreamEffect, true));
            effects.Add(IsEffectActiveWithActivation(playerEffectsList.SunkenCurseEffect, true));
            effects.Add(IsEffectActiveRemoveEffect(playerEffectsList.DecreaseEmpowerEffect));
            effects.Add(IsEffectActiveRemoveEffect(playerEffectsList.FrenzyActiveEffect,true));

            // Raised on every call, whether or not any effect fired.
            OnEndPlayerTurn.Raise();

            return effects.Contains(true);
        }

        /// <summary>
        /// The Bloody Solstice activation is deferred by one frame, so the base corrupt-state
        /// handling below runs first.
        /// </summary>
        public override void OnStartCorruptPlayerState()
        {
            InvokeAlternatives.InvokeAfterFrame(this, ()=> { IsEffectActiveWithActivation(playerEffectsList.BloodySolsticeActiveEffect, false, false); });
            base.OnStartCorruptPlayerState();
        }

        /// <summary>
        /// Runs after every unit's turn, with the base hook first. Indigo Soul and Hurricane Active
        /// are removed outright, while Negative Field loses only one stack per call.
        /// </summary>
        public override void OnEndOfAllTurns()
        {
            base.OnEndOfAllTurns();
           IsEffectActiveRemoveEffect(playerEffectsList.IndigoSoulEffect, true);
            DecreaseEffect(playerEffectsList.NegativeFieldEffect, 1, true);
            IsEffectActiveRemoveEffect(playerEffectsList.HurricaneActiveEffect,true);
            
            // Glimmering Breeze fires after the removals above.
            IsEffectActiveWithActivation(playerEffectsList.GlimmeringBreezeEffect, false); 

        }
        #endregion

        #region Other OnEffects
        /// <summary>
        /// Dice-specific effects receive the cast die before the Anomaly level effects fire. The
        /// base hook runs last.
        /// </summary>
        public override void OnSpecificDiceCasted(Dice dice)
        {
            ActivateDiceSpecificEffects(playerEffectsList.FavorableWindsEffect, dice);
            ActivateDiceSpecificEffects(playerEffectsList.MoonlightEffect, dice);

            IsEffectActiveWithActivation(playerEffectsList.AnomalyLevelNineEffect, false, false);
            IsEffectActiveWithActivation(playerEffectsList.AnomalyLevelTenEffect, false, false);
            IsEffectActiveWithActivation(playerEffectsList.AnomalyLevelElevenEffect, false, false);
            base.OnSpecificDiceCasted(dice);
        }
        /// <summary>
        /// Rune casts trigger Apex Instinct and the same three Anomaly level effects that dice
        /// casts do.
        /// </summary>
        public void OnRuneCasted()
        {
            IsEffectActiveWithActivation(playerEffectsList.ApexInstinctEffect, true);

            IsEffectActiveWithActivation(playerEffectsList.AnomalyLevelNineEffect, false, false);
            IsEffectActiveWithActivation(playerEffectsList.AnomalyLevelTenEffect, false, false);
            IsEffectActiveWithActivation(playerEffectsList.AnomalyLevelElevenEffect, false, false);
        }
        /// <summary>
        /// After the base corrupt handling, the Divine Prism omen is told the amount only when it
        /// is positive. Thorn Link activates only when a source object is given, because it is
        /// applied against that source.
        /// </summary>
        public override void OnCorruptEffects(GameObject source,int corruptAmount)
        {
            base.OnCorruptEffects(source,corruptAmount);
            if (corruptAmount > 0)
            {
                miscOmensHandler.OnPlayerOrSentinelsCorruptedDivinePrismAction(corruptAmount);   
            }

            if (source!=null)
            {
                IsEffectActiveWithActivationWithSource(playerEffectsList.ThornHeveliusLinkEffect, source, false, true);
            }
        }
        /// <summary>
        /// Gives corrupted animals with Enemy Deepness presence their chance to act before the
        /// current corruption value is updated. Callers must call this before that update.
        /// </summary>
        public void OnPurifyEffectsBeforeCurrentCorruptionUpdate()
        {
            currentCorruptedAnimals.IsAnyWithEnemyDeepnessPresenceWithActivation();
        }
        public void OnEndOfBattleEffects()
        {
            IsEffectActiveRemoveEffect(playerEffectsList.HurricaneActiveEffect,true);
        }
        #endregion

        #region Boost
        public bool IsPlayerBoostActive(bool activateFeedback)
        {
            return IsEffectActive(playerEffectsList.PlayerBoostEffect, activateFeedback);
        }
        /// <summary>
        /// Delegates to the boost effect with the number of discarded dice and this object as the
        /// owner; removeBoost is passed through unchanged.
        /// </summary>
        public void ActivatePlayerBoostPurification(int diceDiscardedAmount, bool removeBoost)
        {
             playerEffectsList.PlayerBoostEffect.ActivatePlayerBoostPurification(diceDiscardedAmount, this.gameObject, removeBoost);
        }
        public void IsPlayerBoostActiveRemoveIt()
        {
            IsEffectActiveRemoveEffect(playerEffectsList.PlayerBoostEffect, true);
        }
        public bool IsPlayerLinkBoostActive(bool activateFeedback)
        {
            return IsEffectActive(playerEffectsList.BoostHeveliusLinkEffect, activateFeedback);
        }
        #endregion

        #region Paralyze
        /// <summary>
        /// Returns the number of Paralyze stacks, which is 0 when the effect is not active.
        /// </summary>
        public int IsPlayerParalyzedAmount()
        {
           return IsEffectActiveGetAmount(playerEffectsList.ParalyzeEffect);
        }
        #endregion

        #region Silence
        public bool IsPlayerSilenced()
        {
            return IsEffectActive(playerEffectsList.SilencedEffect);
        }
        #endregion

        #region Stun
        /// <summary>
        /// Checks for the player's Stun effect, passing true as the feedback flag.
        /// </summary>
        public bool IsPlayerStunnedEffect()
        {
            return IsEffectActive(playerEffectsList.StunnedEffect, true, false);
        }
        #endregion

        #region Dazed
        public int IsPlayerDazedGetAmount()
        {
            return IsEffectActiveGetAmount(playerEffectsList.DazedEffect);
        }

        /// <summary>
        /// Decrease helpers like this one pass the amount straight to the inherited decrease and
        /// have no effect when the effect is not active.
        /// </summary>
        public void IsPlayerDazedDecreaseEffect(int amount)
        {
           IsEffectActiveAndDecreaseEffect(playerEffectsList.DazedEffect,amount);
        }
        #endregion

        #region Superpositioned
        public int IsPlayerSuperpositionedEffectGetAmount()
        {
            return IsEffectActiveGetAmount(playerEffectsList.SuperpositionedEffect);
        }

        public void IsPlayerSuperpositionedEffectDecreaseEffect(int amount)
        {
            IsEffectActiveAndDecreaseEffect(playerEffectsList.SuperpositionedEffect, amount);
        }
        #endregion

        #region Corrupted Convert
        
        public int IsPlayerCorruptedConvertGetAmount()
        {
            return IsEffectActiveGetAmount(playerEffectsList.CorruptedConvertEffect);
        }

        public void IsPlayerCorruptedConvertDecreaseEffect(int amount)
        {
            IsEffectActiveAndDecreaseEffect(playerEffectsList.CorruptedConvertEffect, amount);
        }
        #endregion

        #region Corrupted Knowledge
        
        public int IsPlayerCorruptedKnowledgeGetAmount()
        {
            return IsEffectActiveGetAmount(playerEffectsList.CorruptedKnowledgeEffect);
        }

        public void IsPlayerCorruptedKnowledgeDecreaseEffect(int amount)
        {
            IsEffectActiveAndDecreaseEffect(playerEffectsList.CorruptedKnowledgeEffect, amount);
        }
        #endregion

        #region IndigoSoul
        /// <summary>
        /// Consumes one Indigo Soul stack. Its second VFX and activation SFX play only when a stack
        /// was consumed, and in that case the method returns true.
        /// </summary>
        public bool IsPlayerIndigoSoul()
        {
            if (IsEffectActiveAndDecreaseEffect(playerEffectsList.IndigoSoulEffect, 1))
            {
                playerEffectsList.IndigoSoulEffect.SpawnEffectSecondVFX(this.gameObject);
                playerEffectsList.IndigoSoulEffect.PlayEffectActivationSFX();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same check as IsPlayerIndigoSoul, but consumes no stack and plays no VFX or SFX.
        /// </summary>
        public bool IsPlayerIndigoSoulWithoutDecrease()
        {
            return IsEffectActive(playerEffectsList.IndigoSoulEffect);
        }
        #endregion

        #region Frenzy
        public bool IsPlayerFrenzy()
        {
            return IsEffectActive(playerEffectsList.FrenzyActiveEffect);
        }

        #endregion

        #region Reroll
        /// <summary>
        /// Rolling Stars receives both the number of rerolled dice and its own stack count. Nothing
        /// happens when it has no stacks.
        /// </summary>
        public void OnRerollEffects(int diceRerolledAmount)
        {
            int rollingStarsAmount = IsEffectActiveGetAmount(playerEffectsList.RollingStarsEffect, false);
            if (rollingStarsAmount > 0)
            {
                playerEffectsList.RollingStarsEffect.ActivateAction(this.gameObject, diceRerolledAmount, rollingStarsAmount);
            }
        }
        #endregion

        #region Research
        public int IsPlayerResearchGetAmount(bool activateFeedback = true)
        {
            return IsEffectActiveGetAmount(playerEffectsList.ResearchEffect, activateFeedback);
        }
        #endregion

        #region Brilliance
        public int IsPlayerBrillianceGetAmount(bool activateFeedback = true)
        {
            return IsEffectActiveGetAmount(playerEffectsList.BrillianceEffect, activateFeedback);
        }
        #endregion

        #region IridescentLight
        /// <summary>
        /// Doesnt decrease it but it activates feedback
        /// </summary>
        public int IsPlayerIridescentLightActivateItGetPurifyPercentageAmount()
        {
            if (IsEffectActiveWithActivation(playerEffectsList.IridescentLightEffect, true))
            {
                return playerEffectsList.IridescentLightEffect.PurifyPercentage;
            }
            return 0;
        }

        public bool IsPlayerIridescentLightActivateIt()
        {
            return IsEffectActiveWithActivation(playerEffectsList.IridescentLightEffect, true);
        }

        /// <summary>
        /// Reads the flag straight from the Critical effect asset without checking whether Critical
        /// is active on the player.
        /// </summary>
        public bool IsPlayerCriticalIridescentLightAndCorruptComesFromConfuse()
        {
            return playerEffectsList.CriticalEffect.CriticalIridescentLight;
        }
        #endregion

        #region Doubt Dispeller
        public bool IsPlayerDoubtDispellerDecreaseEffect()
        {
            return IsEffectActiveAndDecreaseEffect(playerEffectsList.DoubtDispellerEffect, 1);
        }
        #endregion

        #region Critical
        /// <summary>
        /// Without Critical stacks, purifyAmount is returned unchanged. With stacks, the Critical
        /// effect computes the new amount from the stack count, the base amount, the Fierce Squall
        /// and sentinel flags, and the source.
        /// </summary>
        public int IsPlayerCriticalCheckCritical(int purifyAmount, bool fierceSquall = false,bool sentPur = false,GameObject source = null)
        {
            int criticalAmount = IsEffectActiveGetAmount(playerEffectsList.CriticalEffect,false);

            if (criticalAmount > 0)
            {
                return playerEffectsList.CriticalEffect.GetPurifyAmount(criticalAmount, purifyAmount, this, fierceSquall,sentPur,source);
            }
            else
            {
                return purifyAmount;
            }
        }

        /// <summary>
        /// Returns the shared Critical effect asset while it is active, and null otherwise, so
        /// callers must null-check the result.
        /// </summary>
        public CriticalEffect IsPlayerCriticalGetCriticalEffect()
        {
            return IsEffectActive(playerEffectsList.CriticalEffect) ? playerEffectsList.CriticalEffect : null;
        }
        #endregion

        #region Hurricane

        public bool IsPlayerHurricane()
        {
            return IsEffectActive(playerEffectsList.HurricaneActiveEffect, true, false);
        }

        public bool IsPlayerFierceSquall(bool activateFeedback)
        {
            return IsEffectActive(playerEffectsList.FierceSquallEffect, activateFeedback,false);
        }

        public bool IsPlayerEolicDivinationAndDecreaseIt()
        {
            return IsEffectActiveAndDecreaseEffect(playerEffectsList.EolicDivinationEffect, 1);
        }
        #endregion

        #region Sky Pierced

        public void IsPlayerSkyPiercerActivateIt()
        {
            IsEffectActiveWithActivation(playerEffectsList.SkyPiercerEffect,false);
        }
        #endregion

        #region ChargingAntennas
        /// <summary>
        /// Applies dodge to the target scaled by the Charging Antennas stack count. A count of 0
        /// skips it.
        /// </summary>
        public void IsPlayerChargingAntennasActivateIt(GameObject target)
        {
            int chargingAntennasAmount=IsEffectActiveGetAmount(playerEffectsList.ChargingAntennasEffect, false);

            if (chargingAntennasAmount > 0)
            {
                playerEffectsList.ChargingAntennasEffect.ApplyDodge(chargingAntennasAmount, target);
            }
        }
        #endregion

        #region Sands Of Time

        /// <summary>
        /// Resolves Sands of Time for this turn. Its variables are reset first, then the stack
        /// count plus any extra chance is passed on. For example, 2 stacks with an extra chance of
        /// 1 give 3. The check also runs with a total of 0 when Hourglass Mastery is active. The
        /// extra chance is cleared only when the check runs, so otherwise it carries over to the
        /// next call.
        /// </summary>
        public void CheckSandsOfTime()
        {
            ResetVariablesBeforeCheckSandsOfTime();
            int sandsOfTimeAmount = IsEffectActiveGetAmount(playerEffectsList.SandsOfTimeEffect,false)+sandsOfTimeExtraChance;

            if (sandsOfTimeAmount > 0|| IsEffectActive(playerEffectsList.SandsOfTimeEffect.HourglassMasteryEffect, false))
            {
                playerEffectsList.SandsOfTimeEffect.CheckSandsOfTime(sandsOfTimeAmount, this);
                sandsOfTimeExtraChance = 0;
            }
        }

        public void ResetVariablesBeforeCheckSandsOfTime()
        {
            playerEffectsList.SandsOfTimeEffect.ResetVariablesBeforeCheckSandsOfTime();
        }

        /// <summary>
        /// The &amp;&amp; short-circuits: the trigger on the die is attempted only while Sands of
        /// Time or Hourglass Mastery is active.
        /// </summary>
        public bool IsPlayerSandsOfTimeIsSandsOfTimeTriggeredTriggerIt(DiceInstance diceInstance)
        {
            return (IsEffectActive(playerEffectsList.SandsOfTimeEffect, false) || IsEffectActive(playerEffectsList.SandsOfTimeEffect.HourglassMasteryEffect, false)) && playerEffectsList.SandsOfTimeEffect.IsSandsOfTimeTriggeredTriggerIt(diceInstance, this);
        }

        /// <summary>
        /// Overwrites any pending extra chance rather than adding to it.
        /// </summary>
        public void SetSandsOfTimeExtraChance(int amount)
        {
            sandsOfTimeExtraChance = amount;
        }
        #endregion

        #region Chanting
        public void IsPlayerChantingActiveRemove()
        {
            IsEffectActiveRemoveEffect(playerEffectsList.ChantingEffect, true);
        }
        #endregion

        #region Fire Breath
        /// <summary>
        /// Returns 0 while soul heat is below the Fire Breath minimum, even if the player has
        /// stacks. Otherwise it returns the stack count.
        /// </summary>
        public int IsPlayerFireBreathGetAmount()
        {
            if(playerEffectsList.FireBreathEffect.IsSoulHeatOnMinimunToActivate())
                return IsEffectActiveGetAmount(playerEffectsList.FireBreathEffect, false);

            return 0;
        }
        #endregion

        #region BloodySolstice
        public bool IsPlayerBloodySolstice()
        {
            return IsEffectActive(playerEffectsList.BloodySolsticeActiveEffect,false);
        }
        #endregion

        #region HourglassMirge
        public bool IsHourglassMirageTurnActive()
        {
            return IsEffectActiveWithActivation(playerEffectsList.HourglassMirageEffect, true);
        }
        #endregion

        #region Flammable Chakram

        /// <summary>
        /// Relief scaled by the Flammable Chakram stack count is applied to the target. The stacks
        /// themselves are halved at turn start.
        /// </summary>
        public void IsFlammableChakramActiveApplyRelief(GameObject target)
        {
            int flammableChakramAmount = IsEffectActiveGetAmount(playerEffectsList.FlammableChakramEffect, false);
            if (flammableChakramAmount > 0)
            {
                playerEffectsList.FlammableChakramEffect.ApplyRelief(target, flammableChakramAmount);
            }
        }

        public bool IsFlammableChakramActive()
        {
            return IsEffectActive(playerEffectsList.FlammableChakramEffect, false);
        }
        #endregion

        #region Soul Stigma

        public bool IsSoulStigmaEffectActiveWithActivation()
        {
            return IsEffectActiveWithActivation(playerEffectsList.SoulStigmaEffect, false);
        }
        #endregion

        #region DistortionHieroglyph
        public bool IsDistortionHieroglyphActive(bool activateFeedback)
        {
            return IsEffectActive(playerEffectsList.DistortionHieroglyph, activateFeedback);
        }
        public bool IsDistortionHieroglyphActiveAndDecreaseEffect()
        {
            return IsEffectActiveAndDecreaseEffect(playerEffectsList.DistortionHieroglyph, 1);
        }
        #endregion

        #region InnerWarmth
        public bool IsInnerWarmthActive()
        {
            return IsEffectActive(playerEffectsList.InnerWarmthEffect, true);
        }
        public bool IsInnerWarmthActiveDecreaseIt()
        {
            return IsEffectActiveAndDecreaseEffect(playerEffectsList.InnerWarmthEffect, 1);
        }
        #endregion

        #region Astrium

        public int IsPlayerAstriumGetAmount(bool activateFeedback)
        {
            return IsEffectActiveGetAmount(playerEffectsList.AstriumEffect, activateFeedback);
        }

        public void IsPlayerAstriumDecreaseEffect(int astriumCost)
        {
            IsEffectActiveAndDecreaseEffect(playerEffectsList.AstriumEffect, astriumCost);
        }

        public void IsPlayerAstriumRemoveEffect()
        {
            IsEffectActiveRemoveEffect(playerEffectsList.AstriumEffect,true);
        }
        #endregion

        /// <summary>
        /// Applies the modifier to the player's dice. With Reef Song active, the runes panel also
        /// gets a new modifier with the same interaction, raised by Reef Song's virtue purification
        /// bonus. For example, a modifier of 2 with a bonus of 1 gives 3 on runes.
        /// runesPanelReference must then hold an object with a RunesPanel component.
        /// </summary>
        public override void ToggleActionValueModifier(ActionValueModifier actionValueModifier)
        {
            Debug.Log("====TOGGLE ACTION VALUE MODIFIER: " + actionValueModifier.BattleActionInteractionEnum + " "+actionValueModifier.ActionValueModifierAmount+" ====");
            playerDiceHolder.TogglePlayerActionValueModifier(actionValueModifier);

            if (IsEffectActive(playerEffectsList.ReefSongEffect, false))
            {
                ActionValueModifier actionValueModifierWithCellarius = new ActionValueModifier(actionValueModifier.ActionValueModifierAmount+ playerEffectsList.ReefSongEffect.IncreaseVirtuesPurificationAmount,actionValueModifier.BattleActionInteractionEnum);
                playerEffectsList.ReefSongEffect.ToggleActionValueModifierOnRunes(actionValueModifierWithCellarius, runesPanelReference.value.GetComponent<Astrea.BattleActions.RunesPanel>());
            }
        }


        public override void UpdateActionValueModifier()
        {
            playerDiceHolder.UpdateActionValueModifier();
        }


        /// <summary>
        /// Clears the runes panel modifier for the interaction by sending a zero-amount modifier
        /// one frame later. The wait is scheduled on the shared CoroutineHandler instance rather
        /// than on this component.
        /// </summary>
        public void RemoveActionValueModifierFromRunes(BattleActionInteractionEnum battleActionInteractionEnum)
        {
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, 
                delegate
                {
                    runesPanelReference.value.GetComponent<Astrea.BattleActions.RunesPanel>().ToggleActionValueModifierCellarius(new ActionValueModifier(0, battleActionInteractionEnum));
                });
        }

        /// <summary>
        /// Activates the Empower Hevelius link effect, passing false for both flags; its result is
        /// ignored.
        /// </summary>
        public void UpdateLinkEmpower()
        {
           IsEffectActiveWithActivation(playerEffectsList.EmpowerHeveliusLinkEffect, false, false);
        }
    }
}
