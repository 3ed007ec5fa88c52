/*
 * Shows a reward chest that stays frozen, then opens, runs a callback and goes back to the pool.
 * InitializeChest picks the golden or normal anchor from epicDie, loads the chest's skeleton data
 * and holds it on its first frame with TimeScale 0. It then starts PlayChestRewardPropAnimation
 * unless the battle is corrupted or reward animations are disabled. The coroutine plays the open
 * animation once, invokes afterAnimationAction and stores the object; golden chests first wait and
 * afterwards fade out. The coroutine handle stops a second start while one is running, and it is
 * cleared just before the object is stored.
 */
using System;
using DG.Tweening;
using System.Collections;
using FMODUnity;
using Spine.Unity;
using Spine;
using UnityEngine;

namespace Astrea
{
    public class ChestRewardProp : MonoBehaviour
    {
        [Header("Animation")]
        [SerializeField] private float delayToPlayGoldChestOpenAnimation;
        [SerializeField, SpineAnimation(dataField: "skeletonDataAsset")] private string animationName;
        [SerializeField] private SkeletonAnimation skeletonAnimation;
        [SerializeField] private MeshRenderer skeletonMeshRenderer;
        [SerializeField] private SkeletonDataAsset skeletonDataAsset;
        
        [Header("Chest Positioning")]
        [SerializeField] private Transform normalChestsPositioning;
        [SerializeField] private Transform goldenChestPositioning;
        
        [Header("Shadow")]
        [SerializeField] private GameObject shadow;

        [Header("SFX")]
        [SerializeField] private float delayToPlayOpenChestSFX;
        [SerializeField] private EventReference openChestAnimationSFX;
        [SerializeField] private float delayToPlayOpenGoldenChestSFX;
        [SerializeField] private EventReference openGoldenChestAnimationSFX;
        
        /// <summary>
        /// Set through SetAfterAnimationAction and invoked after the open animation completes;
        /// nothing here clears it, so a pooled chest keeps its last callback until a new one is
        /// set.
        /// </summary>
        private Action afterAnimationAction;
        /// <summary>
        /// Created in Awake and reused both to reset the chest to opaque white and to fade golden
        /// chests out.
        /// </summary>
        private MaterialPropertyBlock mpb;
        /// <summary>
        /// Non-null from the start of the open sequence until just before the object is stored,
        /// which is how StartChestRewardCoroutine detects a second start.
        /// </summary>
        private Coroutine playChestRewardPropAnimationCoroutine;

        private void Awake()
        {
            mpb = new MaterialPropertyBlock();
        }
        
        public void SetAfterAnimationAction(Action afterAnimationAction)
        {
            this.afterAnimationAction = afterAnimationAction;
        }

        public void InitializeChest(SkeletonDataAsset chestSkeletonDataAsset, bool epicDie,
            bool corruptedChestBattle = false)
        {
            Debug.Log("---------INITIALIZE CHEST-----------");
            
            skeletonAnimation.transform.position = epicDie
                ? goldenChestPositioning.position
                : normalChestsPositioning.position;
            skeletonAnimation.skeletonDataAsset = chestSkeletonDataAsset;
            // ClearState and Initialize(true) rebuild the skeleton from the newly assigned data;
            // TimeScale 0 then holds it still until the coroutine sets it to 1.
            skeletonAnimation.ClearState();
            skeletonAnimation.Initialize(true);
            skeletonAnimation.AnimationState.TimeScale = 0;

            shadow.gameObject.SetActive(!epicDie);

            // The chest is reset to full opacity, since a pooled chest last used as golden faded
            // to transparent.
            skeletonMeshRenderer.SetRendererColor(mpb, Color.white);

            // When skipped, the chest stays frozen and afterAnimationAction does not run, unless
            // StartChestRewardCoroutine is called later.
            if (!corruptedChestBattle && !ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                StartChestRewardCoroutine(epicDie);
            }
        }

        public void StartChestRewardCoroutine(bool epicDie)
        {
            // A call made while a sequence is running, including during the golden fade, is logged
            // and ignored.
            if (playChestRewardPropAnimationCoroutine == null)
            {
                playChestRewardPropAnimationCoroutine = StartCoroutine(PlayChestRewardPropAnimation(epicDie));
            }
            else
            {
                Debug.Log("---------CHEST INITIALIZED TWICE IN A ROW-----------");
            }
        }

        private IEnumerator PlayChestRewardPropAnimation(bool epicDie)
        {
            // The sound is scheduled apart from the coroutine's waits, so its delay counts from
            // the start of the sequence and not from the start of the animation.
            InvokeAlternatives.Invoke(this, epicDie ? delayToPlayOpenGoldenChestSFX : delayToPlayOpenChestSFX, () =>
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(epicDie 
                    ? openGoldenChestAnimationSFX
                    : openChestAnimationSFX);
            });

            // Only golden chests wait before opening.
            if (epicDie)
            {
                yield return new WaitForSeconds(delayToPlayGoldChestOpenAnimation);
            }
           
            skeletonAnimation.AnimationState.TimeScale = 1;
            // The animation is set without looping, so WaitForSpineAnimationComplete can finish.
            TrackEntry trackEntry = skeletonAnimation.state.SetAnimation(0, animationName, false);
            yield return new WaitForSpineAnimationComplete(trackEntry);

            afterAnimationAction?.Invoke();

            if (epicDie)
            {
                // Fades alpha from 1 to 0 over 1 second; the handle is cleared and the object
                // stored only in the fade's completion callback.
                StartCoroutine(skeletonMeshRenderer.FadeRendererColor(mpb, Color.white, new Color(1, 1, 1, 0), 1f, () =>
                {
                    playChestRewardPropAnimationCoroutine = null;
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
                }));
            }
            else
            {
                playChestRewardPropAnimationCoroutine = null;
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
            }
        }

        /// <summary>
        /// Stores the chest at once, without the callback or the fade.
        /// </summary>
        public void OnEnteredMap()
        {
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
        }
    }
}
