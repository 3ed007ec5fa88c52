/*
 * Adds a flat bonus to all purify received by enemies, and the bonus grows with the size of the
 * player's dice pool. The bonus is recomputed into additionalPurify on Initialize, whenever the
 * handler invokes DicesmithHelmetAction, and in InitializeActionDescriptionPanel. The modifier
 * lambda only reads that cached value. The counter is overwritten with the bonus so the omen
 * counter shows it.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu( fileName = "DicesmithHelmetOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/DicesmithHelmet Omen Data" )]
    public class DicesmithHelmetOmenData : OmenData
    {
        [Header( "Azimuth Ring" )]
        [SerializeField] PurifyOmensHandler purifyOmensHandler;
        [SerializeField] PlayerDiceInventoryData allDicePool;
        [SerializeField] int diceAmountToStartIncreasingPurify;
        [SerializeField] IncreasePurifyReceivedByEnemiesOmenData increasePurifyReceivedByEnemiesOmenData;

        System.Func<int, int> omenAction;
        OmenInstance omenInstance;
        int additionalPurify;

        public override void Initialize( OmenInstance omenInstance )
        {
            // This is stored before the first recompute so UpdateAdditionalPurify can refresh the
            // counter display. That method checks for null because the description panel can call
            // it before Initialize.
            this.omenInstance = omenInstance;
            UpdateAdditionalPurify();

            omenAction = ( int purifyAmount ) => {
                return purifyAmount + additionalPurify;
            };

            purifyOmensHandler.OnEnemyReceivePurifyModifierOmenActions.Add( omenAction );

            purifyOmensHandler.DicesmithHelmetAction = () => {
                UpdateAdditionalPurify();
            };
        }

        void UpdateAdditionalPurify()
        {
            // One ActionValue step is added per TriggerAmount dice once the pool passes the
            // threshold, rounded up. For example, 12 dice, a start of 10, TriggerAmount 2 and
            // ActionValue 1 give ceil((12 + 1 - 10) / 2) = ceil(1.5) = 2.
            additionalPurify = Mathf.CeilToInt( (float)( allDicePool.GetDicesAmount() + 1 - diceAmountToStartIncreasingPurify ) / (float)TriggerAmount ) * ActionValue;
            // Pools well below the threshold give a negative result, for example 5 dice with a
            // start of 10 give -2. That result is clamped here to no bonus.
            additionalPurify = Mathf.Max( additionalPurify, 0 );
            counter = additionalPurify;
            if( omenInstance != null ) {
                omenInstance.UpdateOmenCounter();
            }
        }

        public override void OmenRemoved()
        {
            purifyOmensHandler.OnEnemyReceivePurifyModifierOmenActions.Remove( omenAction );

            purifyOmensHandler.DicesmithHelmetAction = null;
        }

        public override string OmenConvertedDescription()
        {
            string valueString = increasePurifyReceivedByEnemiesOmenData.GetIncreasePurifyReceivedByEnemiesLocalizedString( ActionValue ).RemoveLast().LowercaseFirst();
            string currentDicesResult = Smart.Format( GetOmenRawLocalizedDescription(), diceAmountToStartIncreasingPurify, valueString, TriggerAmount );

            // The live bonus preview is appended only while a BattleHandler exists.
            if( ReferenceSingleton<BattleHandler>.Instance != null ) {
                string battleCountersAddition = string.Format( "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedPreviewDescription(), increasePurifyReceivedByEnemiesOmenData.GetIncreasePurifyReceivedByEnemiesLocalizedString( additionalPurify ).RemoveLast() );
                currentDicesResult += battleCountersAddition;
            }

            return currentDicesResult;
        }

        public override void InitializeActionDescriptionPanel()
        {
            UpdateAdditionalPurify();
        }
    }
}
