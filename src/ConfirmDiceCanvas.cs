/*
 * Confirmation panel for one chosen die. OnDiceChosen stores the die, fades the canvas in, shows a
 * discovered preview of it and points joystick input at this panel. ConfirmButton disables
 * dice-panel joystick input, stores the spawned 3D preview and raises OnDiceConfirm with the
 * stored die before the base confirm. CancelButton runs the base cancel and then also stores the
 * preview.
 */
using Astrea;
using DG.Tweening;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmDiceCanvas : ConfirmDestroyDuplicateForgeCanvas
{
    [SerializeField] DicePreviewConfirmDice dicePreviewConfirmDice;
    [SerializeField] Image backgroundImage;
    [Header("Events")]
    [SerializeField] DiceEvent OnDiceConfirm;

    /// <summary>
    /// Set by OnDiceChosen and sent as the payload of OnDiceConfirm, so OnDiceChosen must run
    /// before ConfirmButton.
    /// </summary>
    Dice dice;

    /// <summary>
    /// Applies the background sprite before the base Initialize runs.
    /// </summary>
    public void Initialize(Sprite backgroundSprite)
    {
        backgroundImage.sprite = backgroundSprite;
        Initialize();
    }

    public override void CancelButton()
    {
        base.CancelButton();
        dicePreviewConfirmDice.StoreDice3DSpawned();
    }

    public override void ConfirmButton()
    {
        inputManager.DisableAllDicePanelJoystickInput(true);
        dicePreviewConfirmDice.StoreDice3DSpawned();
        OnDiceConfirm.Raise(dice);

        base.ConfirmButton();
    }
    public void OnDiceChosen(Dice dice)
    {
        this.dice = dice;
        fadeCanvasGroup.Fade(true);
        dicePreviewConfirmDice.Populate(this.dice, false, CompendiumItemState.Discovered);
        inputManager.InitializeConfirmDestroyDuplicateForgeRewardJoystickInput(this);
    }
}
