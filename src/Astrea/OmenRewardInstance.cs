/*
 * One omen slot on a reward, shop or unlockable panel. Initialize fills it from an OmenData.
 * OnEnable either shows the slot at once or resets it and restarts its reveal tweens. The button
 * handlers clear the outline, and for the selected slot they raise the chosen omen. wasBought
 * persists across re-enables, so a bought slot is not reset or re-armed until a shuffle clears it.
 */
using DG.Tweening;
using GalreNia.Events;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea {
  public class OmenRewardInstance : RewardButton {
    [SerializeField] Vector3 startingEulerAngle;
    [Header("Events")]
    [SerializeField] OmenDataEvent OnOmenRewardChosen;
    [Header("Components")]
    [SerializeField] Image omenImage;
    [SerializeField] Image glowImage;
    [SerializeField] GameObject omenClicker;
    [SerializeField] Transform omenSlotArrow;
    [Header("Disable Reward Animation")]
    [SerializeField] DOTweenAnimation[] dOTweenAnimations;
    [SerializeField] DOTweenAnimation yoyoArrowDOTweenAnimation;
    [Header("Shop")]
    [SerializeField] bool shop;
    [SerializeField] GameObject[] gameObjectsToHideWhenBought;
    [SerializeField, ShowIf("shop")] ShopItemInstance shopItemInstance;
    [Header("Unlockable")]
    [SerializeField] bool unlockable;
    [SerializeField, ShowIf("unlockable")] TextMeshProUGUI blessingUnlockedText;
    [SerializeField, ShowIf("unlockable")] OmenTier commonOmenTier;
    [SerializeField, ShowIf("unlockable")] UnlockableVFX unlockableVFX;
    OmenData omenData;
    bool wasBought;
    public ShopItemInstance ShopItemInstance { get { return shopItemInstance; } }
    public OmenData OmenData { get { return omenData; } }
    public bool WasBought { get { return wasBought; } }

    public void Initialize(OmenData omenData) {
      wasBought = false;
      if (shop) {
        ToggleGameObjectToHideWhenBought(true);
      }
      if (unlockable) {
        // The tier decides the localization key: the common tier gets the star key, and any other
        // tier gets the black hole key.
        string omenTypeString = omenData.OmenTier == commonOmenTier ? "StarBlessingUnlockables" : "BlackHoleBlessingUnlockables";
        blessingUnlockedText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(omenTypeString));
        unlockableVFX.TryActivateUnlockableVFX();
      }
      this.omenData = omenData;
      omenImage.sprite = omenData.OmenSprite;
      glowImage.color = omenData.OmenTier.OmenGlowColor;
      // Clearing the material when masking is off stops a re-initialized slot from keeping the
      // previous omen's mask.
      if (omenData.EnableColorMask) {
        omenImage.material = omenData.omenSpriteColorMask;
      }
      else {
        omenImage.material = null;
      }
    }

    public void ToggleGameObjectToHideWhenBought(bool value) {
      for (int i = 0; i < gameObjectsToHideWhenBought.Length; i++) {
        gameObjectsToHideWhenBought[i].SetActive(value);
      }
    }

    protected void OnEnable() {
      if (!unlockable && !shop && ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation) {
        // With reward animations off, the slot jumps to its revealed look: the arrow is turned 180
        // degrees about z from its start, the image is fully opaque, and the glow is at half
        // alpha.
        omenSlotArrow.eulerAngles = startingEulerAngle - Vector3.forward * 180f;
        omenImage.SetAlpha(1f);
        glowImage.SetAlpha(0.5f);
        if (wasBought == false) { omenClicker.SetActive(true); }

        InvokeAlternatives.InvokeAfterFrame(this, () => {
          yoyoArrowDOTweenAnimation.DORestart();
        });
      }
      else {
        // Unlockable slots are left untouched. Bought slots keep their state instead of being
        // hidden again.
        if (!unlockable && wasBought == false) {
          omenSlotArrow.eulerAngles = startingEulerAngle;
          omenImage.SetAlpha(0f);
          glowImage.SetAlpha(0f);
          omenClicker.SetActive(false);

          InvokeAlternatives.InvokeAfterFrame(this, () => {
            dOTweenAnimations.InteractThroughItems(item => { item.DORestart(); });
          });
        }
      }
    }

    public override void OnConfirmRewardButtonPressed() {
      SetOutlineBrightness(0f);
      // Purchase bookkeeping runs only for the selected slot. The cost update below runs for every
      // shop slot, whether or not it was picked.
      if (selected) {
        if (shop) {
          wasBought = true;
          ToggleGameObjectToHideWhenBought(false);
          shopItemInstance.ConfirmShopItemButtonPressed();
        }
        OnOmenRewardChosen.Raise(omenData);
      }
      if (shop) {
        shopItemInstance.ConfirmShopItemButtonPressedUpdateCosts();
      }
    }

    public void OnSkipRewardButtonPressed() {
      SetOutlineBrightness(0f);
    }

    public void OnShuffleRewardButtonPressed() {
      // Clearing wasBought lets the next OnEnable hide and re-reveal the slot, so the new omen can
      // be bought.
      wasBought = false;
      SetOutlineBrightness(0f);
    }

    public void OnCloseShopButtonPressed() {
      SetOutlineBrightness(0f);
    }
  }
}
