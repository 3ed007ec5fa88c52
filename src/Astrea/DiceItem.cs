using DG.Tweening;
using GalreNia.Events;
using TMPro;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// A die entry of the compendium or of the run statistics. It shows the die's name in a colour
    /// that depends on hover, with a locked icon and tooltip for dice not yet available, and stays
    /// highlighted after being clicked until ResetClick.
    /// </summary>
    public class DiceItem : MouseOverButtons
    {
        [SerializeField] protected float duration;
        [SerializeField] protected GameObject lockedIcon;
        [SerializeField] protected GameObject forgedIcon;
        [SerializeField] protected TextMeshProUGUI nameTMP;

        [Header("Tooltip")]
        [SerializeField] protected ButtonDescriptionData lockedButtonDescriptionData;
        [SerializeField] protected ButtonDescriptionData undiscoveredButtonDescriptionData;

        [Header("Events")]
        [SerializeField] protected DiceItemEvent OnSelectDiceItem;
        [SerializeField] protected DiceItemEvent OnMouseOverDiceItem;
        [SerializeField] protected VoidEvent OnMouseExitDiceItem;

        //Data
        protected Dice dice;
        protected int count;
        protected bool compendium;
        protected bool isForged;

        protected TweenParams tweenParams;
        protected Color normalColor;

        protected CompendiumItemState compendiumItemState;
        protected bool clicked;
        protected bool started;

        protected int lineIndex;
        protected int elementIndex;

        public Dice Dice => dice;
        public CompendiumItemState CompendiumItemState => compendiumItemState;
        public int LineIndex => lineIndex;
        public int ElementIndex => elementIndex;

        protected override void Awake()
        {
            base.Awake();

            tweenParams = new TweenParams().SetEase(Ease.OutQuad);
        }

        private void Start()
        {
            // The colour at Start is the resting colour that mouse-exit tweens back to.
            normalColor = nameTMP.color;
            started = true;
        }

        /// <summary>
        /// Rebuilds the entry from its stored values, for example after the language changes.
        /// </summary>
        public void Reload()
        {
            SetDice(dice, count, compendium, isForged, lineIndex, elementIndex);
        }

        /// <summary>
        /// In the compendium (compendium true) the entry follows the die's discovery state; in the
        /// run statistics the die is owned, so it is always shown, with its amount when above 0.
        /// </summary>
        public void SetDice(Dice dice, int count, bool compendium, bool isForged = false, int lineIndex = 0, int elementIndex = 0)
        {
            this.dice = dice;
            this.count = count;
            this.compendium = compendium;
            this.isForged = isForged;
            this.lineIndex = lineIndex;
            this.elementIndex = elementIndex;

            PlayerDice playerDice = dice as PlayerDice;
            CompendiumItemState state = compendium && playerDice != null ? playerDice.CompendiumItemState : CompendiumItemState.Discovered;

            forgedIcon.SetActive(isForged);

            switch (state)
            {
                case CompendiumItemState.Discovered:
                    enableActionDescriptionPanel = false;
                    nameTMP.text = GetDiceName();
                    if (count > 0)
                        nameTMP.text = count + "x " + nameTMP.text;
                    lockedIcon.SetActive(false);
                    break;
                case CompendiumItemState.Undiscovered:
                    enableActionDescriptionPanel = true;
                    nameTMP.text = "??????";
                    lockedIcon.SetActive(false);
                    SetButtonDescriptionData(undiscoveredButtonDescriptionData);
                    break;
                case CompendiumItemState.Locked:
                    enableActionDescriptionPanel = true;
                    nameTMP.text = "??????";
                    lockedIcon.SetActive(true);
                    SetButtonDescriptionData(lockedButtonDescriptionData);
                    break;
            }

            compendiumItemState = state;
        }

        /// <summary>
        /// Localized name with the tier's stars; mod dice use their own name and are tagged custom.
        /// </summary>
        private string GetDiceName()
        {
            LocalizationManager localizationManager = ReferenceSingleton<LocalizationManager>.Instance;

            string diceName = dice.Mod ? dice.GetModdedName() : localizationManager.GetLocalizedString(dice.GetNameID());
            diceName = dice.DiceTier.GetDiceNameWithStars(diceName);

            if (dice.IsModdedDie())
                diceName += localizationManager.GetLocalizedSpace() + localizationManager.GetLocalizedCustom();

            return diceName;
        }

        public override void OnMouseOver()
        {
            if (!clicked && dice != null)
            {
                OnMouseOverDiceItem.Raise(this);
            }

            // A clicked item keeps its highlight, so hovering only shows the tooltip.
            if (clicked && !DisableButtonDescriptionData)
            {
                if (tooltipDelayCoroutine == null)
                    ShowTooltip();

                return;
            }

            nameTMP.DOColor(Color.white, duration).SetAs(tweenParams);

            base.OnMouseOver();
        }

        public override void OnMouseExit()
        {
            if (!clicked)
            {
                nameTMP.DOColor(normalColor, duration).SetAs(tweenParams);

                OnMouseExitDiceItem.Raise();

                base.OnMouseExit();
            }
            else
            {
                if (tooltipDelayCoroutine != null)
                {
                    StopCoroutine(tooltipDelayCoroutine);
                    tooltipDelayCoroutine = null;
                }
                HideTooltip();
            }
        }

        public void OnClick()
        {
            mouseOver = false;

            if (!clicked)
            {
                clicked = true;
                // Keeps hover handling from altering the selected look until ResetClick.
                lockMouseOver = true;
            }
            OnSelectDiceItem.Raise(this);
        }

        public void ResetClick()
        {
            if (!started)
                return;

            clicked = false;
            lockMouseOver = false;
            mouseOver = true;
            OnMouseExit();
            this.InvokeAfterFrame(() => HideTooltip());
        }
    }
}
