/*
 * Adds a new die to the player's hand mid-battle. DefaultCast optionally runs an extra action
 * through its omen logic and then picks one die: a named die, a random die of a set tier, or the
 * inherited random pick. The tier pick draws from the current character's and the shared unlocked
 * lists. Unless the die is battle-only, one copy is added to the persistent dice pool. The die is
 * marked discovered, and Spawn3DDice spawns diceAmount instances and rolls them together through
 * rerollAction. When the player casts it with destroyDieAfterInvoking set, the casting die is
 * destroyed afterwards.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "InvokeAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Invoke Action")]
    public class InvokeAction : ChaoticAction
    {
        #region Editorials
        [Header("Assets")]
        [SerializeField]
        private GameObject diceInstance3DPrefab;
        [SerializeField]
        private PlayerDiceHolder playerDiceHolder;
        [SerializeField]
        private ActionInstanceData playerActionInstanceData;
        [SerializeField]
        private RerollAction rerollAction;
        [Header("Dice")]
        [SerializeField]
        private bool removeAfterBattle;
        [SerializeField, HideIf("removeAfterBattle")]
        private PlayerDiceInventoryData dicePool;
        [SerializeField]
        private bool enableSpecificDice;
        [SerializeField, ShowIf("enableSpecificDice")]
        private string specificDiceName;
        [SerializeField, ShowIf("enableSpecificDice")]
        private Tag specificDiceTag;
        [SerializeField, ShowIf("enableSpecificDice")]
        private AllPlayerDicesList allPlayerDicesList;
        [SerializeField]
        private bool enableSpecificDiceTier;
        [SerializeField, ShowIf("enableSpecificDiceTier")]
        private DiceTier specificDiceTier;
        [Header("Invoke")]
        [SerializeField]
        private GalreNia.Variables.GameObjectReference playerGameObjectReference;
        [SerializeField]
        private bool destroyDieAfterInvoking;
        [SerializeField]
        private bool invokedDieWontStayOnDrawPoolForTheRestOfTheBattle;
        [SerializeField]
        private bool dontGetOtherTiersDiscover;
        [SerializeField]
        private bool enableExtraAction;
        [SerializeField, ShowIf("enableExtraAction")]
        private BattleAction extraBattleAction;
        [SerializeField, ShowIf("enableExtraAction")]
        private int extraActionValue;
        [SerializeField, ShowIf("enableExtraAction")]
        private OmenLogic extraActionOmenLogic;
        #endregion
        #region Publics
        public Tag SpecificDiceTag => specificDiceTag;
        public bool DestroyDieAfterInvoking => destroyDieAfterInvoking;
        public bool InvokedDieWontStayOnDrawPoolForTheRestOfTheBattle => invokedDieWontStayOnDrawPoolForTheRestOfTheBattle;

        public bool EnableExtraAction => enableExtraAction;
        public BattleAction ExtraBattleAction => extraBattleAction;
        public int ExtraActionValue => extraActionValue;
        #endregion

        /// <summary>
        /// The amount is a copy count, not a pick count: amount 3 spawns three instances of one
        /// picked die, while the pool still grows by one.
        /// </summary>
        public override void CastAmount(int amount, GameObject source)
        {
            DefaultCast(source, amount);
        }

        /// <summary>
        /// A plain cast spawns a single die.
        /// </summary>
        public override void Cast(GameObject source)
        {
            DefaultCast(source, 1);
        }

        private void DefaultCast(GameObject source, int diceAmount)
        {
            Dice diceToUse = new Dice();

            if (enableExtraAction)
            {
                extraActionOmenLogic.ActivateOmen(extraBattleAction, extraActionValue, null, source, CorruptionPurifyModifierEnum.NONE);
            }

            if (enableSpecificDice)
            {
                diceToUse = allPlayerDicesList.GetDice(specificDiceName);
            } 
            else if(enableSpecificDiceTier)
            {
                List<Dice> diceReward = new List<Dice>();
                diceReward = dicesRewardsListsList.GetCurrentCharacterUnlockedDiceTierDiceList(specificDiceTier).diceList.Duplicate();
                diceReward.AddRange(dicesRewardsListsList.GetAnyCharacterUnlockedDiceTierDiceList(specificDiceTier).diceList.Duplicate());
                // Muted dice are removed after both tier lists are merged, so neither list can
                // supply them.
                AssetsReference.Instance.DiceReward.RemoveAustraAndChapterMutedDiceFromList(diceReward);
                diceToUse = diceReward.PickRandom();
            }
            else
            {
                diceToUse = GetRandomDice();
            }

            // Battle-only dice never touch dicePool.
            if(!removeAfterBattle)
            {
                dicePool.IncreaseDiceAmount(diceToUse, 1);
            }

            CheckDiceDiscovered(diceToUse);
            Spawn3DDice(diceToUse, diceAmount);

            // Only when the player is the source is the current action instance cast to
            // DiceInstance and destroyed.
            if(source == BattleHandler.Instance.PlayerGameObject && destroyDieAfterInvoking)
            {
                (BattleHandler.Instance.CurrentActionInstance as DiceInstance).DestroyDiceDisposeAction();
            }
        }

        /// <summary>
        /// Discovery is reported only for undiscovered dice, as a one-element list, and
        /// dontGetOtherTiersDiscover is passed through to the rewards list.
        /// </summary>
        private void CheckDiceDiscovered(Dice dicePicked)
        {
            if((dicePicked as PlayerDice).CompendiumItemState == CompendiumItemState.Undiscovered)
            {
                List<Dice> discoveredDices = new List<Dice>();
                discoveredDices.Add(dicePicked);
                dicesRewardsListsList.DiceDiscovered(discoveredDices, dontGetOtherTiersDiscover);
            }
        }

        /// <summary>
        /// External callers can override RemoveAfterBattle for each call; otherwise the asset's
        /// removeAfterBattle is used. Each instance gets its own copied Dice, while SetOriginalDice
        /// keeps a link to the uncopied one. With diceAmount 0 nothing spawns, and ExternalCast
        /// receives an empty list.
        /// </summary>
        public void Spawn3DDice(Dice dicePicked, int diceAmount = 1, bool enableExternalRemoveAfterBattle = false, bool externalRemoveAfterBattle = false)
        {
            List<DiceInstance> diceInstancesList = new List<DiceInstance>();

            for (int i = 0; i < diceAmount; i++)
            {
                var copiedDicePicked = dicePicked.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
                copiedDicePicked.RemoveAfterBattle = enableExternalRemoveAfterBattle ? externalRemoveAfterBattle : removeAfterBattle;

                // Spawned half a unit to the right of the player, with z set to zero.
                GameObject newDice = PoolHandler.Instance.GetObject(diceInstance3DPrefab.name, BattleHandler.Instance.PlayerGameObject.transform.position.ZeroZ() + Vector3.right * 0.5f);
                // A copy whose first face is a chaotic action other than Invoke takes the faces of
                // a random die from that action, so the spawned die shows concrete faces; Invoke
                // faces are kept as they are.
                if ((copiedDicePicked.GetDiceFaces()[0].BattleAction as ChaoticAction) is ChaoticAction && !((copiedDicePicked.GetDiceFaces()[0].BattleAction as ChaoticAction) is InvokeAction))
                {

                    var randomDice = (copiedDicePicked.GetDiceFaces()[0].BattleAction as ChaoticAction).GetRandomDice();
                    copiedDicePicked.SetDiceFaces(randomDice.GetDiceFaces());
                }
                // Modifiers are toggled and the die is added to the hand before Initialize, so the
                // instance is already registered in the hand when it initializes.
                copiedDicePicked.ToggleActionValueModifier(playerDiceHolder.ActionValueModifiers);
                var diceInstance = newDice.GetComponent<DiceInstance>();
                diceInstance.SetOriginalDice(dicePicked);
                ReferenceSingleton<PlayerDiceManager>.Instance.AddDiceInstanceToHand(diceInstance, copiedDicePicked);

                diceInstance.Initialize(copiedDicePicked, playerActionInstanceData, playerGameObjectReference.value, DiceOwnerEnum.PLAYER);
                diceInstancesList.Add(diceInstance);
            }
            // All instances are rolled in one call after the loop, as a non-reroll roll.
            rerollAction.ExternalCast(diceInstancesList, RollDiceActionType.NONREROLL);
        }
    }
}
