/*
 * Moves this UI object around a circle, tracking an angle measured clockwise from straight up
 * around a centre point. Callers pass world positions, which CalculateAngle turns into a target
 * angle. SwitchTargetToShortestPath then picks the shorter way round and a speed factor. The Move
 * coroutine steps the current angle toward the target each frame and writes the matching ring
 * point into the transform. When the target is reached, the registered stop callback runs.
 */
#region

using UnityEngine;
using NaughtyAttributes;
using System.Collections;

#endregion

namespace GalreNia
{
    [RequireComponent(typeof(RectTransform))]
    public class RingOrbitUI : MonoBehaviour
    {
        #region Constants

        private const float REVOLUTION_LENGTH = Mathf.PI * 2;

        private const float HALF_REVOLUTION_LENGTH = Mathf.PI;

        private const float REVOLUTION_LENGTH_DEGREES = 360f;

        private const float MINIMUM_ANGULAR_DISTANCE = 2 * Mathf.PI / 10000;

        /// <summary>
        /// One sixth of a turn, the distance SwitchTargetToShortestPath divides by when it sizes
        /// the speed factor.
        /// </summary>
        private const float SPEED_BOOST_BASE_ANGLE = 2 * Mathf.PI / 6;
        #endregion

        #region Private Fields

        [Tooltip("Ring radius.")]
        [SerializeField] private float Radius = 400;
        [Tooltip("Move speed.")]
        [SerializeField] private float Speed = 4;
        [Header("Properties")]
        [Tooltip("Center of ring (drop a RectTransform here, usually from an empty object).")]
        [SerializeField] private Transform Center;
        [Tooltip("Enable ring scaling with canvas")]
        [SerializeField] private bool scaleWithOverlayCanvas = false;
        [Tooltip("Base height (canvas scaling).")]
        [SerializeField, ShowIf("scaleWithOverlayCanvas")] private float BaseHeight = 1080;

        /// <summary>
        /// Angle where the object sits now; targetAngleRadians may lie outside [0, 2π) while a move
        /// is under way.
        /// </summary>
        private float cursorAngleRadians = 0;
        private float targetAngleRadians = 0;

        private float currentDistance = 0;
        private float speedBoost = 4;

        private bool isMoving;

        private Transform tr;
        private Camera cam;

        private Vector2 ownCenter;
        private bool ownCenterSet;
        #endregion

        #region Public Properties

        public bool IsMoving()
        {
            return isMoving;
        }

        private float Scale
        {
            get
            {
                // Ratio of the camera's pixel height to BaseHeight: 2160 / 1080 = 2 doubles a 400
                // radius to 800.
                return GetMainCamera().scaledPixelHeight / BaseHeight;
            }
        }

        private float ScaledRadius
        {
            get
            {
                return scaleWithOverlayCanvas ? Scale * Radius : Radius;
            }
        }
        #endregion

        private Transform GetTransform()
        {
            if (!tr)
            {
                tr = GetComponent<Transform>();
            }
            return tr;
        }

        private Camera GetMainCamera()
        {
            if (!cam)
            {
                cam = Camera.main;
            }
            return cam;
        }

        public Vector2 SnapPosition(Vector2 position)
        {
            return GetPosition(CalculateAngle(position));
        }

        /// <summary>
        /// Angle 0 gives the point straight above the centre, and angles grow clockwise, so π/2
        /// gives centre + (r, 0).
        /// </summary>
        public Vector2 GetPosition(float angleRadians)
        {
            return GetCenterPosition() + ScaledRadius * new Vector2(Mathf.Sin(angleRadians), Mathf.Cos(angleRadians));
        }

        private void Start()
        {
            SetPositionInstant(GetTransform().position);
        }        

        private void OnValidate()
        {
            SwitchTargetToShortestPath();
        }

        private void OnDisable()
        {
            // Disabling stops the Move coroutine, so the flag must not stay set.
            isMoving = false;
        }

        private void UpdatePosition()
        {
            // The Vector2 result widens to a Vector3 with z set to 0.
            GetTransform().position = GetPosition(cursorAngleRadians);
        }

        private Vector2 GetCenterPosition()
        {
            if (Center != null)
            {
                // With no Center set, the ring centres on where this object first stood.
                return Center.position;
            }
            else
            {
                if (!ownCenterSet)
                {
                    ownCenter = GetTransform().position;
                    ownCenterSet = true;
                }
                return ownCenter;
            }
        }

        private float CalculateAngle(Vector2 position)
        {
            Vector2 center = GetCenterPosition();

            // SignedAngle counts anticlockwise, so it is negated to measure clockwise like
            // GetPosition. A point to the right of the centre gives -(-90) = 90 degrees, then π/2
            // radians, and adding 360 to negatives keeps results in [0, 360).
            float angle = -Vector2.SignedAngle(Vector2.up, position - center);
            if (angle < 0)
            {
                angle += REVOLUTION_LENGTH_DEGREES;
            }

            return angle * Mathf.Deg2Rad;
        }
        #region API
        public delegate void OnMoveStopCallback();

        private OnMoveStopCallback onMoveStopCallback;

        private void SetCursorPosition(Vector3 position)
        {
            cursorAngleRadians = CalculateAngle(position);

            TryMove();
        }

        /// <summary>
        /// Jumps without animation; a running Move sees zero distance on its next step, then
        /// finishes and fires the stop callback.
        /// </summary>
        public void SetPositionInstant(Vector3 targetPosition)
        {
            targetAngleRadians = CalculateAngle(targetPosition);            

            SwitchTargetToShortestPath();

            cursorAngleRadians = targetAngleRadians;
            currentDistance = 0;

            UpdatePosition();
        }

        /// <summary>
        /// While a move runs, TryMove declines and the running coroutine heads for the new target
        /// on its next step.
        /// </summary>
        public void SetTargetPosition(Vector3 targetPosition)
        {
            targetAngleRadians = CalculateAngle(targetPosition);

            SwitchTargetToShortestPath();

            TryMove();
        }

        private void SwitchTargetToShortestPath()
        {
            float fullDistance = targetAngleRadians - cursorAngleRadians;

            // Cursor 0.2 and target 6.0 give 5.8 > π, so the target becomes 6.0 − 2π ≈ −0.28 and
            // the object travels 0.48 backwards through angle 0.
            if (Mathf.Abs(fullDistance) > HALF_REVOLUTION_LENGTH)
            {
                targetAngleRadians -= Mathf.Sign(fullDistance) * REVOLUTION_LENGTH;
            }

            // Moves longer than π/3 get a boost proportional to distance, so they take about (π/3)
            // / Speed, roughly 0.26 s at Speed 4; shorter moves run at plain Speed.
            speedBoost = Mathf.Max(1, Mathf.Abs(targetAngleRadians - cursorAngleRadians) / SPEED_BOOST_BASE_ANGLE);
        }

        private bool TryMove()
        {
            if (IsMoving() || !gameObject.activeInHierarchy)
            {
                return false;
            }

            StartCoroutine(Move());

            return true;
        }

        private IEnumerator Move()
        {
            do
            {
                currentDistance = targetAngleRadians - cursorAngleRadians;

                // The step uses unscaledDeltaTime, so the ring keeps moving even when
                // Time.timeScale is 0.
                if (Mathf.Abs(currentDistance) > speedBoost * Speed * Time.unscaledDeltaTime)
                {
                    // isMoving is set only here, so if the first pass already finds the target
                    // within one step, neither branch runs, the loop ends and no callback fires.
                    isMoving = true;
                    cursorAngleRadians += Mathf.Sign(currentDistance) * speedBoost * Speed * Time.unscaledDeltaTime;
                    UpdatePosition();
                }
                else if (isMoving)
                {
                    isMoving = false;

                    // Snaps onto the target, then shifts both angles by one revolution if they
                    // left [0, 2π), so the next shortest-path comparison starts from a normal
                    // angle.
                    cursorAngleRadians = targetAngleRadians;
                    if (cursorAngleRadians >= REVOLUTION_LENGTH)
                        cursorAngleRadians = targetAngleRadians -= REVOLUTION_LENGTH;
                    if (cursorAngleRadians < 0)
                        cursorAngleRadians = targetAngleRadians += REVOLUTION_LENGTH;

                    UpdatePosition();

                    if (onMoveStopCallback != null)
                    {
                        onMoveStopCallback();
                    }
                }

                yield return new WaitForEndOfFrame();
            }
            while (isMoving);
        }

        /// <summary>
        /// Holds a single callback, replacing any earlier one, and calls it each time a move ends.
        /// </summary>
        public void SetOnMoveStopCallback(OnMoveStopCallback callback)
        {
            this.onMoveStopCallback = callback;
        }
        #endregion
    }
}
