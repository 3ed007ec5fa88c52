using UnityEngine;

namespace Astrea
{
    public class NewSentinelShopItemInstance : ShopItemInstance
    {
        #region Variables
        #region Inspector
        [SerializeField] private GameObject noCurrentLevelShadow;
        #endregion
        #endregion Variables

        #region Methods
        #region Public
        public override void ToggleGameObjectToHideWhenBought(bool value)
        {
            base.ToggleGameObjectToHideWhenBought(value);
            // Companion hide when bought bool false puts the no current level
            // shadow down, but in this case we don't want to show it
            if(!value)
            {
                noCurrentLevelShadow.SetActive(false);
            }
        }
        #endregion Public
        #endregion Methods
    }
}
