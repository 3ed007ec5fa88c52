/*
 * Shows how many dice the pool holds per tier. Start gives each entry its tier icon. Populate
 * looks up each tier's count by tier name in the given dictionary, updates the matching entry and
 * resizes the holder to fit the number of visible entries.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Astrea
{
    public class DiceTierAmountPanel : MonoBehaviour
    {
        #region FIELDS

        [SerializeField] private RectTransform poolDiceTierAmountHolderRectTransform;

        [SerializeField] private DiceTier[] diceTiers;
        
        [SerializeField] private DiceTierAmountInstance[] diceTierAmountInstances;

        [SerializeField] private float startingWidthOneDiceTierAmount = 110f;

        [SerializeField] private float widthPerDiceTierAmountInstance = 87.5f;

        #endregion

        #region METHODS

        /// <summary>
        /// Entries are matched to tiers by index, so diceTierAmountInstances needs at least as many
        /// entries as diceTiers.
        /// </summary>
        private void Start()
        {
            for(int i = 0; i < diceTiers.Length; i++)
            {
                diceTierAmountInstances[i].Initialize(diceTiers[i]);
            }
        }


        /// <summary>
        /// Every tier in diceTiers must appear as a key in diceDictionary, because the lookup uses
        /// the indexer.
        /// </summary>
        public void Populate(Dictionary<string, int> diceDictionary)
        {
            int diceTierAmountCounter = 0;

            for (int i = 0; i < diceTiers.Length; i++)
            {
                int diceTierCount = diceDictionary[diceTiers[i].name];

                if (diceTierCount > 0)
                    diceTierAmountCounter += 1;

                diceTierAmountInstances[i].Populate(diceTierCount);
            }

            // The width grows with the number of non-empty tiers up to three: 1 tier gives 110, 2
            // give 110 + 87.5 = 197.5, and 3 or more give 110 + 175 = 285. With no tiers the
            // formula gives 110 - 87.5 = 22.5.
            if (diceTierAmountCounter <= 2)
            {
                poolDiceTierAmountHolderRectTransform.SetSizeDeltaX(startingWidthOneDiceTierAmount + (widthPerDiceTierAmountInstance * (diceTierAmountCounter - 1)));
            }
            else
            {
                poolDiceTierAmountHolderRectTransform.SetSizeDeltaX(startingWidthOneDiceTierAmount + (widthPerDiceTierAmountInstance * 2));
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(poolDiceTierAmountHolderRectTransform);
        }

        #endregion
    }
}
