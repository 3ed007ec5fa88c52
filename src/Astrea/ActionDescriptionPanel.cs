/*
 * Builds the tooltip's content and hands its placement to ActionDescriptionInstancePositioner.
 * Each Initialize variant sets the alignment, returns the previous rows to the pool and fills the
 * main instance. It then appends pooled description rows under tagDescriptionHolder and runs
 * CheckActionDescriptionSizeMakeAdjustments, which moves trailing rows into the extra tag column
 * when the content is too tall. SetPosition chooses the camera that turns world points into screen
 * points, and Fade positions the tooltip before fading it in. The positioner calls back into
 * SetActionDescriptionInstanceExtraTagsLeftOrRightPosition to put the extra column on either side.
 */
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using System;
using UnityEngine.UI;
using Astrea.BattleActions;
namespace Astrea{ 
public class ActionDescriptionPanel : MonoBehaviour
{
	/// <summary>
	/// Height limits compared with the main instance's sizeDelta.y after a layout rebuild; the two
	/// shorter ones apply only with downAlignmentWithoutVerticalPadding.
	/// </summary>
	float actionDescriptionInstanceMaxHeight = 2260;
	float actionDescriptionInstanceMaxHeightDownAlignmentWithoutVerticalPadding = 2120;
	float actionDescriptionInstanceMaxHeightDownAlignmentWithoutVerticalPaddingSecondLine = 2050;
	/// <summary>
	/// Horizontal distance between the main instance and the extra tag column; the positioner also
	/// adds it to the tooltip's half width while the column is shown.
	/// </summary>
	float actionDescriptionInstanceExtraTagsXPosition = 692;

	[Header("Components")]
	[SerializeField] ActionDescriptionInstance actionDescriptionInstance;
	[SerializeField] ActionDescriptionInstance secondActionDescriptionInstance;
	[SerializeField] ActionDescriptionInstancePositioner actionDescriptionInstancePositioner;
	[SerializeField] ActionDescriptionInstance actionDescriptionInstanceExtraTags;
	[SerializeField] ContentSizeFitterWithMaxMinSize contentSizeFitterWithMaxMinSize;

	[Header("Effects")]
	[SerializeField] GameObject tagDescriptionPrefab;
	[SerializeField] Transform tagDescriptionHolder;

    [Header("Reference")]
    [SerializeField] private CameraReference mainCameraReference;
    [SerializeField] private CameraReference diceTossingCameraReference;
    [SerializeField] private CameraReference dicePreviewCameraReference;

    [SerializeField] private CanvasReference tooltipCanvas;

    /// <summary>
    /// Pooled rows borrowed for the current content, in the order they were added;
    /// CheckActionDescriptionSizeMakeAdjustments relies on that order when it moves rows from the
    /// end.
    /// </summary>
    public List<GameObject> tagDescriptionInstanceGOs = new List<GameObject>();
    /// <summary>
    /// Holds only the latest fade-out coroutine.
    /// </summary>
    Coroutine fadeCoroutine;

    public ActionDescriptionInstancePositioner ActionDescriptionInstancePositioner { get => actionDescriptionInstancePositioner; }
    public float ActionDescriptionInstanceExtraTagsXPosition { get => actionDescriptionInstanceExtraTagsXPosition; }

    RectTransform actionDescriptionInstanceRect;
    RectTransform actionDescriptionInstanceExtraTagsRect;
    /// <summary>
    /// Set by SetPosition and reused by OverridePositions, so SetPosition must run first.
    /// </summary>
    Camera cameraToUseAsReferenceToPosition;
    float fontSizeDefault;
    /// <summary>
    /// Stored by SetAlignment and read later by the size check and by AdjustAnchor during fade-in.
    /// </summary>
    bool downAlignmentWithoutVerticalPadding;

    private void Awake()
    {
		actionDescriptionInstanceRect = actionDescriptionInstance.GetComponent<RectTransform>();
		actionDescriptionInstanceExtraTagsRect = actionDescriptionInstanceExtraTags.GetComponent<RectTransform>();
		// Captures the text's maximum auto size, so each size check can restart at that fixed
		// size.
		fontSizeDefault = actionDescriptionInstance.ActionDescriptionText.fontSizeMax;
	}

	public void SetPosition(CameraEnum cameraEnum, Vector3 actionDescriptionPanelPosition)
    {
		transform.SetParent(tooltipCanvas.Value.transform);
		// For a CameraEnum value that no branch matches, the camera set by an earlier call is
		// kept.
		if (cameraEnum == CameraEnum.MainCamera)
        {
			cameraToUseAsReferenceToPosition = mainCameraReference.value;
        }
		else if (cameraEnum == CameraEnum.DiceTossing)
        {
			cameraToUseAsReferenceToPosition = diceTossingCameraReference.value;
		}
		else if (cameraEnum == CameraEnum.DicePreview)
        {
			cameraToUseAsReferenceToPosition = dicePreviewCameraReference.value;
		}

		transform.position = cameraToUseAsReferenceToPosition.WorldToScreenPoint(actionDescriptionPanelPosition.ZeroZ());
		// Reparenting with the default world-position-stays behaviour can change the local scale,
		// so it is reset to one.
		transform.localScale = Vector3.one;
	}

	public void Initialize(ActionFace actionFace, string instanceTypeString = "", Dice dice = null, bool upAlignment = true, bool forgeDiceFace = false)
	{
		SetAlignment(upAlignment);
		StoreAllPreviouslyEffectsPrefabs();

		actionDescriptionInstance.InitializeFirstAction(actionFace, instanceTypeString, !actionFace.EnableSecondAction, dice, forgeDiceFace);

		// The order of rows here is the order shown. First come the battle action's effects, tags
		// and description actions, ordered by ShowEffectsAndTagsBeforeActionFaceForDescriptions,
		// then AfterAllTagsTags, then the second action's rows. The rows added last are the first
		// to move to the extra column when the content is too tall.
		BaseBattleActionData baseBattleActionData = actionFace.BattleAction.BaseBattleActionData;
		if(baseBattleActionData.ShowEffectsAndTagsBeforeActionFaceForDescriptions)
        {
			InitializeActionEffectsAndTags(baseBattleActionData, dice, addTimelessTag: true, actionFace.BattleAction);
            InitializeSecondaryBattleActionDescription(baseBattleActionData.ActionFaceForDescriptions, actionFace.ActionValue);
		}
		else
        {
			InitializeSecondaryBattleActionDescription(baseBattleActionData.ActionFaceForDescriptions, actionFace.ActionValue);
			InitializeActionEffectsAndTags(baseBattleActionData, dice, addTimelessTag: true, actionFace.BattleAction);
		}

		if (baseBattleActionData.AfterAllTagsTags != null)
        {
			for (int i = 0; i < baseBattleActionData.AfterAllTagsTags.Length; i++)
			{
				// Rows are requested from the pool by prefab name and parented under
				// tagDescriptionHolder; each is tracked so it can be returned later.
				GameObject tagDescriptionInstanceGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(tagDescriptionPrefab.name, tagDescriptionHolder);
				tagDescriptionInstanceGOs.Add(tagDescriptionInstanceGO);
				ActionDescriptionInstance tagDescriptionInstance = tagDescriptionInstanceGO.GetComponent<ActionDescriptionInstance>();
				tagDescriptionInstance.UpdateTagDescriptionText(baseBattleActionData.AfterAllTagsTags[i]);
			}
		}
        
        // The second instance is shown or hidden on every call, since the panel is reused across
        // calls.
        if (actionFace.EnableSecondAction)
		{
			secondActionDescriptionInstance.gameObject.SetActive(true);
			secondActionDescriptionInstance.InitializeSecondAction(actionFace, dice);
            InitializeActionEffectsAndTags(actionFace.SecondBattleAction.BaseBattleActionData, dice);
            InitializeSecondaryBattleActionDescription(actionFace.SecondBattleAction.BaseBattleActionData.ActionFaceForDescriptions, actionFace.SecondActionValue);
        }
		else
		{
			secondActionDescriptionInstance.gameObject.SetActive(false);
		}

		CheckActionDescriptionSizeMakeAdjustments(upAlignment);
	}

	void SetAlignment(bool upAlignment, bool centerAlignment = false, bool downAlignmentWithoutVerticalPadding = false)
	{
		this.downAlignmentWithoutVerticalPadding = downAlignmentWithoutVerticalPadding;
		actionDescriptionInstancePositioner.SetAlignment(upAlignment, centerAlignment);
	}

	/// <summary>
	/// Returns every borrowed row to the pool and empties the list; each Initialize variant calls
	/// this before adding rows.
	/// </summary>
	void StoreAllPreviouslyEffectsPrefabs()
	{
		for (int i = 0; i < tagDescriptionInstanceGOs.Count; i++)
		{
			ReferenceSingleton<PoolHandler>.Instance.StoreObject(tagDescriptionInstanceGOs[i]);
		}
		tagDescriptionInstanceGOs.Clear();
	}

	/// <summary>
	/// Shows only a name: no rows are added and the size check is skipped, so the extra column is
	/// hidden directly.
	/// </summary>
	public void InitializeOnlyNameActionDescriptionPanel(NodeViewData nodeViewData)
	{
        SetAlignment(upAlignment: true);

        StoreAllPreviouslyEffectsPrefabs();
        secondActionDescriptionInstance.gameObject.SetActive(false);

		actionDescriptionInstance.InitializeOnlyNameActionDescriptionPanel(nodeViewData);
		actionDescriptionInstanceExtraTags.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only this variant can set downAlignmentWithoutVerticalPadding; the omen instance's position
	/// later picks the height limit.
	/// </summary>
	public void InitializeOmenInstance(OmenData omenData, bool upAlignment = true, bool downAlignmentWithoutVerticalPadding = false, OmenInstance omenInstance = null)
	{
        SetAlignment(upAlignment, downAlignmentWithoutVerticalPadding: downAlignmentWithoutVerticalPadding);
        InitializeOmenData(omenData, upAlignment, omenInstance);
	}

	public void InitializeOmenRewardInstance(OmenData omenData)
	{
        SetAlignment(upAlignment: true);
        InitializeOmenData(omenData, true);
	}

	/// <summary>
	/// Row order: the battle action itself and its description actions when EnableBattleActionAsTag
	/// is set, then the battle action's effects and tags when EnableBattleAction is set. The omen's
	/// own effects and tags follow, then the good and then the bad effect actions for
	/// GainSomethingWithDrawBackOmenData, then the omen's description actions, and finally star
	/// abilities for AquarianOrbsOmenData.
	/// </summary>
	void InitializeOmenData(OmenData omenData, bool upAlignment, OmenInstance omenInstance = null)
	{
		StoreAllPreviouslyEffectsPrefabs();

		actionDescriptionInstance.InitializeOmenDescription(omenData, omenInstance);
		if (omenData.EnableBattleAction)
        {
			if(omenData.EnableBattleActionAsTag)
            {
				InitializeSecondaryBattleActionDescription(omenData.BattleAction, omenData.ActionValue);
				InitializeSecondaryBattleActionDescription(omenData.BattleAction.BaseBattleActionData.ActionFaceForDescriptions, omenData.ActionValue);
			}
            InitializeActionEffectsAndTags(omenData.BattleAction.BaseBattleActionData);
        }
        InitializeSecondaryEffectsAndTagsDescriptions(omenData.Effects, omenData.Tags, omenData.ShowTagsBeforeEffectsForDescriptions);

        if (omenData is GainSomethingWithDrawBackOmenData)
		{
			GainSomethingWithDrawBackOmenData gainSomethingWithDrawBackOmenData = omenData as GainSomethingWithDrawBackOmenData;
            InitializeActionEffectsAndTags(gainSomethingWithDrawBackOmenData.GoodEffectAction.BaseBattleActionData);
            InitializeActionEffectsAndTags(gainSomethingWithDrawBackOmenData.BadEffectAction.BaseBattleActionData);
        }
        InitializeSecondaryBattleActionDescription(omenData.ActionFaceForDescriptions, omenData.ActionValue);

		if (omenData is AquarianOrbsOmenData)
		{
			AquarianOrbsOmenData aquarianOrbsOmenData = (AquarianOrbsOmenData)omenData;
			InitializeAquarianOrbsOmenDataTagsDescriptions(actionDescriptionInstance, aquarianOrbsOmenData.StarAbilities);
		}
		secondActionDescriptionInstance.gameObject.SetActive(false);

		CheckActionDescriptionSizeMakeAdjustments(upAlignment, omenInstance);
	}

	/// <summary>
	/// Adds one row per star ability, each followed by one row per effect of that ability.
	/// </summary>
	void InitializeAquarianOrbsOmenDataTagsDescriptions(ActionDescriptionInstance actionDescriptionInstance, StarAbility[] starAbilities)
	{
		for (int i = 0; i < starAbilities.Length; i++)
		{
			GameObject tagDescriptionInstanceGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(tagDescriptionPrefab.name, tagDescriptionHolder);
			tagDescriptionInstanceGO.GetComponent<ActionDescriptionInstance>().UpdateStarAbilityDescriptionText(starAbilities[i]);
			tagDescriptionInstanceGOs.Add(tagDescriptionInstanceGO);

			for (int j = 0; j < starAbilities[i].Effects.Length; j++)
			{
				GameObject tagDescriptionInstanceGO2 = ReferenceSingleton<PoolHandler>.Instance.GetObject(tagDescriptionPrefab.name, tagDescriptionHolder);
				tagDescriptionInstanceGO2.GetComponent<ActionDescriptionInstance>().UpdateEffectDescriptionText(starAbilities[i].Effects[j]);
				tagDescriptionInstanceGOs.Add(tagDescriptionInstanceGO2);
			}
		}
	}

	public void Initialize(EffectInstance effectInstance, GameObject effectOwner, bool upAlignment = true)
	{
		SetAlignment(upAlignment);
		StoreAllPreviouslyEffectsPrefabs();

		actionDescriptionInstance.UpdateEffectDescriptionText(effectInstance, effectOwner);
		InitializeEffectsExtraEffectsAndTags(effectInstance.Effect, effectInstance.EffectAmount);
		secondActionDescriptionInstance.gameObject.SetActive(false);

		CheckActionDescriptionSizeMakeAdjustments(upAlignment);
	}

    public void Initialize(OverCorruptionAction overCorruptionAction)
    {
        SetAlignment(upAlignment: true);

        StoreAllPreviouslyEffectsPrefabs();

        actionDescriptionInstance.InitializeOverCorruptedAction(overCorruptionAction);
        InitializeActionEffectsAndTags(overCorruptionAction.BattleAction.BaseBattleActionData);
        secondActionDescriptionInstance.gameObject.SetActive(false);

        CheckActionDescriptionSizeMakeAdjustments(upAlignment: true);
    }

	public void InitializeButtonDescription(ButtonDescriptionData buttonDescriptionData, int firstValue = -1)
	{
        SetAlignment(buttonDescriptionData.TooltipUpAlignment, buttonDescriptionData.TooltipCenterAlignment);

		StoreAllPreviouslyEffectsPrefabs();
        secondActionDescriptionInstance.gameObject.SetActive(false);

        actionDescriptionInstance.InitializeButtonDescription(buttonDescriptionData, firstValue);
        InitializeSecondaryEffectsAndTagsDescriptions(buttonDescriptionData.GetEffects(), buttonDescriptionData.Tags);

        actionDescriptionInstance.ActionDescriptionText.enableAutoSizing = true;
		CheckActionDescriptionSizeMakeAdjustments(buttonDescriptionData.TooltipUpAlignment);
	}

    /// <summary>
    /// Star abilities use top-center alignment, so the tooltip grows downward.
    /// </summary>
    public void InitializeStarAbility(StarAbility starAbility)
    {
        SetAlignment(upAlignment: false);

        StoreAllPreviouslyEffectsPrefabs();
        secondActionDescriptionInstance.gameObject.SetActive(false);

        actionDescriptionInstance.InitializeStarAbility(starAbility);
        InitializeSecondaryEffectsAndTagsDescriptions(starAbility.Effects, starAbility.Tags);

        CheckActionDescriptionSizeMakeAdjustments(upAlignment: false);
    }

    /// <summary>
    /// Tags come from GetTags with the dice arguments, and ShowTagsBeforeEffectsForDescriptions
    /// decides which group comes first.
    /// </summary>
    void InitializeActionEffectsAndTags(BaseBattleActionData baseBattleActionData, Dice dice = null, bool addTimelessTag = false, BattleAction battleActionDiceAction = null)
	{
        InitializeSecondaryEffectsAndTagsDescriptions(baseBattleActionData.Effects, baseBattleActionData.GetTags(addTimelessTag, dice, battleActionDiceAction), baseBattleActionData.ShowTagsBeforeEffectsForDescriptions);
    }

	/// <summary>
	/// Extra effects and tags come first, then description actions at the given amount unless an
	/// entry sets a fixed value.
	/// </summary>
	void InitializeEffectsExtraEffectsAndTags(Effect effect, int amount)
	{
		InitializeSecondaryEffectsAndTagsDescriptions(effect.ExtraEffects, effect.Tags);
		InitializeSecondaryBattleActionDescription(effect.ActionFaceForDescriptions, amount);
	}

	void InitializeSecondaryEffectsAndTagsDescriptions(Effect[] effects, Tag[] tags, bool showTagsBeforeEffectsForDescriptions = false)
	{
		// The two loops are wrapped in delegates so their order can be swapped below; null arrays
		// add no rows.
		System.Action effectsAction = new System.Action(() =>
        {
            if (effects != null)
            {
                for (int i = 0; i < effects.Length; i++)
                {
                    GameObject tagDescriptionInstanceGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(tagDescriptionPrefab.name, tagDescriptionHolder);
                    tagDescriptionInstanceGO.GetComponent<ActionDescriptionInstance>().UpdateEffectDescriptionText(effects[i]);
                    tagDescriptionInstanceGOs.Add(tagDescriptionInstanceGO);
                }
            }

        }
        );


        System.Action tagsAction = new System.Action(() =>
        {
            if (tags != null)
            {
                for (int i = 0; i < tags.Length; i++)
                {
                    GameObject tagDescriptionInstanceGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(tagDescriptionPrefab.name, tagDescriptionHolder);
                    tagDescriptionInstanceGOs.Add(tagDescriptionInstanceGO);
                    tagDescriptionInstanceGO.GetComponent<ActionDescriptionInstance>().UpdateTagDescriptionText(tags[i]);
                }
            }

        }
        );

        if (showTagsBeforeEffectsForDescriptions)
        {
            tagsAction.Invoke();
            effectsAction.Invoke();
        }
        else
        {
            effectsAction.Invoke();
            tagsAction.Invoke();
        }
	}

	void InitializeSecondaryBattleActionDescription(ActionFaceForDescription[] actionFaceForDescriptions, int amount)
	{
		for (int i = 0; i < actionFaceForDescriptions.Length; i++)
		{
			ActionFaceForDescription actionFaceForDescription = actionFaceForDescriptions[i];
            // Example: with amount 5, an entry with EnableFixedActionValue and ActionValue 2 gets
            // a row for 2, while the others get rows for 5.
            int amountToUse = actionFaceForDescription.EnableFixedActionValue ? actionFaceForDescription.ActionValue : amount;
			InitializeSecondaryBattleActionDescription(actionFaceForDescription.BattleAction, amountToUse);
		}
	}

	void InitializeSecondaryBattleActionDescription(BattleAction battleAction, int amount)
	{
		GameObject tagDescriptionInstanceGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(tagDescriptionPrefab.name, tagDescriptionHolder);
		tagDescriptionInstanceGO.GetComponent<ActionDescriptionInstance>().UpdateBattleActionDescriptionAsTag(battleAction, amount);
		tagDescriptionInstanceGOs.Add(tagDescriptionInstanceGO);
	}

	[Button]
	public void SetAlphaToZero()
	{
		actionDescriptionInstance.SetAlphaToZero();
	}

	[Button]
	public void SetAlphaToOne()
	{
		actionDescriptionInstance.SetAlphaToOne();
	}

	/// <summary>
	/// Only fade-out coroutines are stored, so a new fade-out stops the previous fade-out, while
	/// fade-in coroutines run untracked and are not stopped here.
	/// </summary>
	public void Fade(bool fadeIn, System.Action afterFadeAction, float tooltipDelay)
	{
		if (fadeIn == false)
		{
			if (fadeCoroutine != null)
			{
				StopCoroutine(fadeCoroutine);
			}
			fadeCoroutine = StartCoroutine(FadeCoroutine(fadeIn, afterFadeAction, tooltipDelay));
		}
		else
		{
			StartCoroutine(FadeCoroutine(fadeIn, afterFadeAction, tooltipDelay));
		}
	}

	public IEnumerator FadeCoroutine(bool fadeIn, System.Action afterFadeAction, float tooltipDelay)
	{
		if (fadeIn)
		{
			// Positioning happens only on fade-in, right before the instance fades.
			actionDescriptionInstancePositioner.AdjustAnchor(downAlignmentWithoutVerticalPadding);
		}

		actionDescriptionInstance.Fade(fadeIn);
		// Waits in unscaled real time, so a paused time scale does not hold back the callback;
		// example: a delay of 0.3 waits 0.25 seconds.
		yield return new WaitForSecondsRealtime(tooltipDelay - 0.05f);
		afterFadeAction?.Invoke();
	}

	public void OverridePositions(TransformPositionOverride[] transformPositionOverrides)
    {
        // Builds a new screen-space array in the same order, duplicates included, using the camera
        // chosen by the last SetPosition.
        PositionOverride[] positionOverrides = new PositionOverride[transformPositionOverrides.Length];

        for (int i = 0; i < transformPositionOverrides.Length; i++)
        {
			Vector3 pos = cameraToUseAsReferenceToPosition.WorldToScreenPoint(transformPositionOverrides[i].positionOverrideTransform.position.ZeroZ());
			positionOverrides[i] = new PositionOverride(transformPositionOverrides[i].positionOverrideType, pos);
        }

        actionDescriptionInstancePositioner.OverridePositions(positionOverrides);
    }

	void CheckActionDescriptionSizeMakeAdjustments(bool upAlignment, OmenInstance omenInstance = null)
	{
        // Resets text sizing and the height cap, then rebuilds the layout so sizeDelta reflects
        // the full content before it is measured.
        actionDescriptionInstance.ActionDescriptionText.enableAutoSizing = false;
        actionDescriptionInstance.ActionDescriptionText.fontSize = fontSizeDefault;
        contentSizeFitterWithMaxMinSize.maxHeight = -1;

        LayoutRebuilder.ForceRebuildLayoutImmediate(actionDescriptionInstanceRect);

        float actionDescriptionInstanceMaxHeightToUse = actionDescriptionInstanceMaxHeight;
		// Without downAlignmentWithoutVerticalPadding the limit is 2260. With it, the limit is
		// 2120, except when an omen instance lies below world y 4.045, which gets 2050.
		if (downAlignmentWithoutVerticalPadding)
		{
			if(omenInstance != null)
            {
				if (omenInstance.transform.position.y >= 4.045f)
				{
					actionDescriptionInstanceMaxHeightToUse = actionDescriptionInstanceMaxHeightDownAlignmentWithoutVerticalPadding;
				}
				else
                {
					actionDescriptionInstanceMaxHeightToUse = actionDescriptionInstanceMaxHeightDownAlignmentWithoutVerticalPaddingSecondLine;
				}
			}
            else
            {
				actionDescriptionInstanceMaxHeightToUse = actionDescriptionInstanceMaxHeightDownAlignmentWithoutVerticalPadding;
			}
		}

		// Moves rows from the last toward the first, rebuilding after each move so the next check
		// sees the new height; once the content fits, the remaining rows stay. SetAsFirstSibling
		// keeps their original order: moving C and then B from rows A, B, C leaves the column as
		// B, C.
		if (actionDescriptionInstanceRect.sizeDelta.y > actionDescriptionInstanceMaxHeightToUse)
		{
			actionDescriptionInstanceExtraTags.gameObject.SetActive(true);
			for (int i = tagDescriptionInstanceGOs.Count - 1; i >= 0 ; i--)
			{
                if (actionDescriptionInstanceRect.sizeDelta.y > actionDescriptionInstanceMaxHeightToUse)
                {
					tagDescriptionInstanceGOs[i].transform.SetParent(actionDescriptionInstanceExtraTags.transform);
					tagDescriptionInstanceGOs[i].transform.SetAsFirstSibling();
					LayoutRebuilder.ForceRebuildLayoutImmediate(actionDescriptionInstanceRect);
				}
            }
			// Caps whatever still exceeds the limit and lets the text auto size within that capped
			// height.
			contentSizeFitterWithMaxMinSize.maxHeight = actionDescriptionInstanceMaxHeightToUse;
			actionDescriptionInstance.ActionDescriptionText.enableAutoSizing = true;
			LayoutRebuilder.ForceRebuildLayoutImmediate(actionDescriptionInstance.ActionDescriptionText.rectTransform);
			// Runs through InvokeAfterMultipleFrames with a count of 2, and acts only for up
			// alignment. The pivot is read again because the positioner may have switched it to
			// center. The column's anchored Y is then set to the main instance's anchored Y plus
			// the height above its pivot. Example: a height of 2300 gives +2300 for a bottom pivot
			// and +1150 for a center pivot.
			InvokeAlternatives.InvokeAfterMultipleFrames(this, 2, () =>
			{
				if (upAlignment)
				{
					upAlignment = actionDescriptionInstanceRect.pivot == new Vector2(0.5f, 0f);
					if (upAlignment)
					{
						actionDescriptionInstanceExtraTagsRect.SetAnchoredPositionY(actionDescriptionInstanceRect.anchoredPosition.y + actionDescriptionInstanceRect.rect.height);
					}
					else
					{
						actionDescriptionInstanceExtraTagsRect.SetAnchoredPositionY(actionDescriptionInstanceRect.anchoredPosition.y + actionDescriptionInstanceRect.rect.height / 2f);
					}
				}
			});
		}
		else
		{
			// Hidden when everything fits, which also makes the positioner treat the column's
			// width as zero.
			actionDescriptionInstanceExtraTags.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Does nothing while the column is hidden. Example: a main instance at anchored x 100 puts the
	/// column at 792 on the right or at -592 on the left.
	/// </summary>
	public void SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(bool right)
	{
        if (actionDescriptionInstanceExtraTags.gameObject.activeInHierarchy)
        {
			actionDescriptionInstanceExtraTagsRect.SetAnchoredPositionX(actionDescriptionInstanceRect.anchoredPosition.x + actionDescriptionInstanceExtraTagsXPosition * (right ? 1 : -1));
        }
	}
}

/// <summary>
/// Scene-side override that OverridePositions converts to a screen-space PositionOverride through
/// the current camera.
/// </summary>
[Serializable]
public class TransformPositionOverride
{
	public PositionOverrideType positionOverrideType;
	public Transform positionOverrideTransform;
}
}
