/*
 * Moves and rotates a dice through its life cycle: following the mouse while dragged, the landing
 * after a roll, returning to or adjusting its hand slot, and parallax shifts between turns. Motion
 * is split between the root transform (position), diceModelHolder (which face is shown) and
 * diceModelRotationPivot (hand tilt). Most animations go through InnerPlayDiceMovementAnimation.
 * That method runs one curve-driven coroutine at a time on CoroutineHandler and marks the dice as
 * OnHand when it completes. Parallax moves use DOTween instead. They apply only to non-player dice
 * and are measured from the X stored by SetDrawTurnPositionX.
 */
namespace Astrea
{
    using UnityEngine;
    using DG.Tweening;
    using GalreNia;
    using GalreNia.Variables;

    public class DiceMovement : MonoBehaviour
    {
        [Header("After Rolling Animation")]
        [SerializeField] private AnimationCurve afterRollingAnimCurve;
        [SerializeField] private float afterRollingAnimDuration;
        [SerializeField] private AnimationCurve afterRollingHeightCurve;
        [SerializeField] private float afterRollingHeight;
        [SerializeField] private AnimationCurve afterRollingRotationCurve;

        [Header("Dice In Hand Repositioning Animation")]
        [SerializeField] private AnimationCurve diceInHandRepositioningCurve;
        [SerializeField] private float diceInHandRepositioningDuration;

        [Header("Components")]
        [SerializeField] private DiceInstance diceInstance;
        [SerializeField] private Transform diceModelHolder;
        [SerializeField] private Transform diceModelRotationPivot;
        [SerializeField] private FloatReference diceRollingZPosition;

        [Header("Companions And Enemies")]
        [SerializeField] private FloatReference parallaxMovementAmountFloatReference;

        /// <summary>
        /// Only one stored movement coroutine at a time; starting another stops this one.
        /// </summary>
        private Coroutine animationCoroutine;
        private DG.Tweening.TweenParams tweenParams;
        /// <summary>
        /// Base X for parallax moves; each turn's target is this plus an offset, so offsets never
        /// build up across turns.
        /// </summary>
        private float drawTurnPositionX;

        private float parallaxMovementAmount => parallaxMovementAmountFloatReference.Value;
        private int rolledDiceFaceIndex => diceInstance.RolledDiceFaceIndex;
        private bool dragging => diceInstance.Dragging;
        /// <summary>
        /// Euler rotation that puts the rolled face toward the camera, read from the player dice
        /// manager's table by face index.
        /// </summary>
        private Vector3 onHandDiceRotation => PlayerDiceManager.Instance.DiceFaceRotation[rolledDiceFaceIndex];

        private void Update()
        {
            if (dragging)
            {
                // The root follows the converted mouse position every frame for as long as the
                // dice reports dragging.
                transform.position = InputManager.Instance.GetActionInstanceConvertedMousePosition();
            }
        }

        private void Start()
        {
            tweenParams = new TweenParams().SetEase(Ease.OutQuart);
        }

        public void SetDrawTurnPositionX(Vector3 position)
        {
            drawTurnPositionX = position.x;
        }

        public void OnStartPlayerTurn()
        {
            MoveDiceWithCameraParallax(parallaxMovementAmount);
        }

        public void OnStartEnemyTurn()
        {
            MoveDiceWithCameraParallax(-parallaxMovementAmount);
        }

        public void OnStartDrawTurn()
        {
            MoveDiceWithCameraParallax(0);
        }

        /// <summary>
        /// Example: with drawTurnPositionX 3 and parallax 0.5, the dice eases to X 3.5 on the
        /// player turn, 2.5 on the enemy turn and 3 on the draw turn, each over one second with
        /// OutQuart. The callback then stores the reached X as the dice's original X.
        /// </summary>
        private void MoveDiceWithCameraParallax(float amount)
        {
            if (diceInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER) return;

            DOTween.Sequence().Append(transform.DOMoveX(drawTurnPositionX + amount, 1.0f).SetAs(tweenParams)).AppendCallback(() =>
            {
                diceInstance.SetOriginalPositionAsCurrentPositionX();
            });
        }

        /// <summary>
        /// Clears both inner rotations so the physics roll starts from the root orientation alone,
        /// then moves the dice onto the rolling Z plane.
        /// </summary>
        public void SetupDiceToRoll()
        {
            diceModelRotationPivot.localRotation = Quaternion.identity;
            diceModelHolder.localRotation = Quaternion.identity;
            MoveDiceToDiceRollingPosition();
        }

        private void MoveDiceToDiceRollingPosition()
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, diceRollingZPosition.Value);
        }

        public void PlayAnimationAfterDiceDraw(Vector3 endPosition, float rotationX, float rotationZ, System.Action afterPositionedAction)
        {
            Quaternion diceModelRotationPivotStartRotation = diceModelRotationPivot.localRotation;
            Quaternion diceModelRotationPivotEndRotation = Quaternion.Euler(rotationX, 0, rotationZ);

            // Moves the rolled orientation from the root onto diceModelHolder: the root is reset
            // to identity and the holder gets the root's old world rotation. The dice therefore
            // looks the same while later root moves carry no spin.
            Quaternion tempRotation = transform.rotation;
            transform.rotation = Quaternion.identity;
            diceModelHolder.rotation = tempRotation;

            Vector3 startPosition = transform.position;

            Quaternion diceModelHolderEndRotation = Quaternion.Euler(onHandDiceRotation);
            // Read after the transfer above, so the face rotation starts from the rolled pose.
            Quaternion diceModelHolderStartRotation = diceModelHolder.localRotation;

            System.Action<float, float> AnimationAction = (t, v) =>
            {
                // Position follows the eased value v, and an arc of afterRollingHeight ×
                // afterRollingHeightCurve(t) is added on top. With height 1 and a curve peaking at
                // 1, the dice is lifted 1 unit at the peak.
                transform.position = Vector3.Lerp(startPosition, endPosition, v) + Vector3.up * afterRollingHeight * afterRollingHeightCurve.Evaluate(t);

                diceModelHolder.localRotation = Quaternion.Lerp(diceModelHolderStartRotation, diceModelHolderEndRotation, afterRollingRotationCurve.Evaluate(t));

                diceModelRotationPivot.localRotation = Quaternion.Lerp(diceModelRotationPivotStartRotation, diceModelRotationPivotEndRotation, diceInHandRepositioningCurve.Evaluate(t));
            };

            InnerPlayDiceMovementAnimation(afterRollingAnimDuration, afterRollingAnimCurve, AnimationAction, afterPositionedAction);
        }

        public void PlayGoBackToOriginalPositionAnimation(Vector3 endPosition, float animationDuration, AnimationCurve animationCurve, float rotationX, float rotationZ, System.Action afterMovementAction)
        {
            Quaternion diceModelRotationPivotStartRotation = diceModelRotationPivot.localRotation;
            Quaternion diceModelRotationPivotEndRotation = Quaternion.Euler(rotationX, 0, rotationZ);

            Vector3 startPosition = transform.position;

            // Only position and pivot tilt change here; the shown face is left as it is.
            System.Action<float, float> AnimationAction = (t, v) =>
            {
                transform.position = Vector3.Lerp(startPosition, endPosition, v);

                diceModelRotationPivot.localRotation = Quaternion.Lerp(diceModelRotationPivotStartRotation, diceModelRotationPivotEndRotation, diceInHandRepositioningCurve.Evaluate(t));
            };

            InnerPlayDiceMovementAnimation(animationDuration, animationCurve, AnimationAction, afterMovementAction);
        }

        public void PlayAdjustDicePositionInHand(Vector3 endPosition, float rotationX, float rotationZ)
        {
            Quaternion diceModelRotationPivotStartRotation = diceModelRotationPivot.localRotation;
            Quaternion diceModelRotationPivotEndRotation = Quaternion.Euler(rotationX, 0, rotationZ);

            Vector3 startPosition = transform.position;

            System.Action<float, float> AnimationAction = (t, v) =>
            {
                transform.position = Vector3.Lerp(startPosition, endPosition, v);

                // Both moves use the same eased value v, so position and tilt arrive together.
                diceModelRotationPivot.localRotation = Quaternion.Lerp(diceModelRotationPivotStartRotation, diceModelRotationPivotEndRotation, v);
            };

            InnerPlayDiceMovementAnimation(diceInHandRepositioningDuration, diceInHandRepositioningCurve, AnimationAction);
        }

        /// <summary>
        /// Stops any stored movement first. The coroutine runs on CoroutineHandler, not on this
        /// component, so disabling this object does not stop it. On completion the dice state is
        /// set to OnHand before the optional callback runs.
        /// </summary>
        private void InnerPlayDiceMovementAnimation(float animationDuration, AnimationCurve animCurve, System.Action<float, float> animationAction, System.Action afterMovementAction = null)
        {
            StopAnimationCoroutine();
            animationCoroutine = CoroutineHandler.Instance.StartCoroutine(CoroutineUtility.CurveRoutine(animationDuration, animCurve, (float t, float v) =>
            {
                animationAction(t, v);
            }, () =>
            {
                diceInstance.SetDiceState(DiceState.OnHand);

                if (afterMovementAction != null) afterMovementAction();
            }));
        }

        public void StartFollowingMouseRotationAnimation()
        {
            StopAnimationCoroutine();

            Quaternion diceModelRotationPivotStartRotation = diceModelRotationPivot.localRotation;
            // Keeps the pivot's current X angle and eases Y and Z to zero for the drag.
            Quaternion diceModelRotationPivotEndRotation = Quaternion.Euler(diceModelRotationPivot.localEulerAngles.x, 0, 0);

            animationCoroutine = CoroutineHandler.Instance.StartCoroutine(CoroutineUtility.CurveRoutine(diceInHandRepositioningDuration, diceInHandRepositioningCurve, (float t, float v) =>
            {
                diceModelRotationPivot.localRotation = Quaternion.Lerp(diceModelRotationPivotStartRotation, diceModelRotationPivotEndRotation, v);
            }));
        }

        private void StopAnimationCoroutine()
        {
            if (animationCoroutine != null) CoroutineHandler.Instance.StopCoroutine(animationCoroutine);
        }

        /// <summary>
        /// This coroutine is not stored, so StopAnimationCoroutine cannot cancel it. It starts from
        /// and writes localRotation.
        /// </summary>
        public void RotateToNewDiceFace(float animationDuration, AnimationCurve animCurve)
        {
            Quaternion diceModelHolderStartRotation = diceModelHolder.localRotation;
            Quaternion diceModelHolderEndRotation = Quaternion.Euler(onHandDiceRotation);

            CoroutineHandler.Instance.StartCoroutine(CoroutineUtility.CurveRoutine(animationDuration, animCurve, (float t, float v) =>
            {
                // The rotation follows afterRollingRotationCurve at t, the same shape used for the
                // face rotation after a roll.
                diceModelHolder.localRotation = Quaternion.Lerp(diceModelHolderStartRotation, diceModelHolderEndRotation, afterRollingRotationCurve.Evaluate(t));
            }));
        }
    }
}
