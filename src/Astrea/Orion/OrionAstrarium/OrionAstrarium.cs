/*
 * A scene singleton that places star-ability orbs on an ellipse around centerTransform and rotates
 * them so one orb sits in the active slot. The active orb is tracked by the shared
 * activeStarIndexIntReference. Public On* entry points queue coroutines on GameStateManager's
 * ActionsQueueState and usually switch to that state. The coroutines move or activate orbs step by
 * step, animating angle, scale and depth, and publish the active ability through
 * starAbilityReference. Most loops stop early once no corrupted animal is active. The
 * evilConstellation flag changes which slots count as front or back. It also skips the orb
 * counters, the achievement and the SFX.
 */
using System.Collections;
using System.Collections.Generic;
using Astrea.GameStates;
using DG.Tweening;
using FMODUnity;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.Orion.OrionAstrarium
{
    public class OrionAstrarium : ReferenceSingleton<OrionAstrarium>

    {
        [Header("Orbs Settings")]
        [SerializeField] private bool startBattleRandomPosition;

        [Header("Star Abilities")]
        [SerializeField] private List<StarAbility> starAbilities;

        [Header("Moving Orbs Animation")]
        [SerializeField] private float starAbilityMovementDuration;
        [SerializeField] private AnimationCurve starAbilityMovementCurve;
        [SerializeField] private float starAbilityOnBackScale;
        [SerializeField] private float starAbilityOnBackDepth;
        [SerializeField] private float starAbilityOnFrontScale;
        [SerializeField] private float starAbilityOnFrontDepth;


        [Header("Moving Orbs Positioning")]
        [SerializeField] private int[] startAbilityAngles;
        [SerializeField] private Transform centerTransform;
        [SerializeField] private float radiusX;
        [SerializeField] private float radiusY;

        [Header("Components")]
        [SerializeField] private StarAbilityInstance[] starAbilityInstances;

        [Header("Assets")]
        [SerializeField] private StarAbilityReference starAbilityReference;
        [SerializeField] private PlayerDiceHolder playerDiceHolder;
        [SerializeField] private OrionOmensHandler orionOmensHandler;
        [SerializeField] private MapHandler mapHandler;

        [Header("Evil Constellation")]
        [SerializeField] private bool evilConstellation = false;
        [Header("Enemies")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Orion Runic Circle")]

        [SerializeField] private GameObject orionRunicCirclePrefab;

        [Header("SFX")]
        [SerializeField] private EventReference moveOrbsSFX;
        [SerializeField] private EventReference activateOrbSFX;

        [Header("Joystick")]
        [SerializeField] private OrionUnitDetailJoystickInput orionUnitDetailJoystickInput;

        [Header("Achievement")]
        [SerializeField, HideIf("evilConstellation")] private AchievementData theworldgoesroundAchievementData;

        /// <summary>
        /// The active orb index is shared through an IntReference. After each ChangeAmount, the
        /// wrap code brings it back into 0..Length-1.
        /// </summary>
        [SerializeField] private IntReference activeStarIndexIntReference;
        private int activeStarIndex => activeStarIndexIntReference.Value;
        private Vector3[] starAbilityPositions;
        /// <summary>
        /// One-shot flag set by OnActivateLastStarActivationWithDelay. It makes every step of the
        /// next activation loop wait 0.5 s, including the last, and is cleared when the delay runs
        /// for that loop's last index.
        /// </summary>
        private bool lastStarActivationWithDelay = false;

        /// <summary>
        /// Reads the current index on every access, so it follows index changes immediately.
        /// </summary>
        private StarAbilityInstance activeStarAbilityInstance => starAbilityInstances[activeStarIndex];

        public void OnActivateLastStarActivationWithDelay()
        {
            lastStarActivationWithDelay = true;
        }

        void Start()
        {
            Instantiate(orionRunicCirclePrefab);

            // Records each orb's world position before the layout loop below moves it.
            starAbilityPositions = new Vector3[starAbilityInstances.Length];

            for (int i = 0; i < starAbilityPositions.Length; i++)
            {
                starAbilityPositions[i] = starAbilityInstances[i].transform.position;

                // Initial scale by slot. Normally slots 1 and 2 are back and the rest are front;
                // in the evil constellation, slots 2 and up are back.
                if (evilConstellation)
                {
                    if (i >= 2)
                    {
                        starAbilityInstances[i].SetDefaultScale(starAbilityOnBackScale);
                    }
                    else
                    {
                        starAbilityInstances[i].SetDefaultScale(starAbilityOnFrontScale);
                    }
                }
                else
                {
                    if (i == 1 || i == 2)
                    {
                        starAbilityInstances[i].SetDefaultScale(starAbilityOnBackScale);
                    }
                    else
                    {
                        starAbilityInstances[i].SetDefaultScale(starAbilityOnFrontScale);
                    }
                }

                starAbilityInstances[i].SetCurrentAngle(startAbilityAngles[i]);
                // Places the orb on the ellipse at its slot angle and keeps its current z.
                starAbilityInstances[i].transform.localPosition = GetPointOnCirclePerimeter(startAbilityAngles[i], starAbilityInstances[i].transform.localPosition.z);
            }

            for (int i = 0; i < starAbilityInstances.Length; i++)
            {
                // starAbilities is matched to instances by index, so it needs at least as many
                // entries as starAbilityInstances.
                starAbilityInstances[i].Initialize(starAbilities[i]);
            }

            StartCoroutine(InitializeOrionOrbsCoroutineBattleSceneInitialize());

        }
        IEnumerator InitializeOrionOrbsCoroutineBattleSceneInitialize()
        {
            // Used when the scene loads with a saved non-zero active index. The number of layout
            // calls is Length + index, minus Length if that exceeds 4. With 4 orbs and index 3: 4
            // + 3 = 7, minus 4 gives 3 calls.
            if (activeStarIndexIntReference.Value != 0)
            {
                int movementsNeededToStartingPosition = starAbilityInstances.Length + activeStarIndexIntReference.Value;
                if (movementsNeededToStartingPosition > 4)
                {
                    movementsNeededToStartingPosition -= starAbilityInstances.Length;
                }

                for (int i = 0; i < movementsNeededToStartingPosition; i++)
                {
                    // The index is not changed here. Each call lays the orbs out relative to the
                    // same activeStarIndex.
                    MoveOrbsAnimation(true);
                    yield return new WaitForSeconds(0.001f);
                }
            }

            // The active ability is published only after the layout calls.
            starAbilityReference.SetValue(activeStarAbilityInstance.StarAbility);
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                orionUnitDetailJoystickInput.InitializeZoomableInstance(starAbilityInstances);
            }

        }

        /// <summary>
        /// NaughtyAttributes shows this as an inspector button. It goes through OnMoveOrbs, so the
        /// move is queued like a gameplay move.
        /// </summary>
        [Button()]
        private void MoveOrbsOneTime()
        {
            OnMoveOrbs(1);
        }

        public void OnInitializeOrionOrbs()
        {
            StartCoroutine(InitializeOrionOrbsCoroutineStartOfBattle());
        }

        IEnumerator InitializeOrionOrbsCoroutineStartOfBattle()
        {
            int randomActiveIndex = 0;

            // Seeding from the map seed makes the random starting orb repeatable for the same map
            // state.
            if (startBattleRandomPosition)
            {
                RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());
                randomActiveIndex = RandomUtilities.RandomIntWithSeed(starAbilityInstances.Length);
            }
            // The new ability is published before the orbs start moving to it.
            starAbilityReference.SetValue(starAbilityInstances[randomActiveIndex].StarAbility);

            if (activeStarIndex != randomActiveIndex)
            {
                // Clockwise steps from the current index to the target. Example with 4 orbs,
                // active 1 and target 3: 4 - 1 + 3 = 6, which is more than 4, so 2 steps (1→2→3).
                // With active 3 and target 1: 4 - 3 + 1 = 2 steps (3→0→1).
                int movementsNeededToStartingPosition = starAbilityInstances.Length - activeStarIndex + randomActiveIndex;
                if (movementsNeededToStartingPosition > 4)
                {
                    movementsNeededToStartingPosition -= starAbilityInstances.Length;
                }
                for (int i = 0; i < movementsNeededToStartingPosition; i++)
                {
                    activeStarIndexIntReference.ChangeAmount(1);

                    // Wraps the index: with 4 orbs, 3 + 1 = 4 becomes 0, and 0 - 1 = -1 becomes 3.
                    if (activeStarIndex == starAbilityInstances.Length)
                    {
                        activeStarIndexIntReference.SetValue(0);
                    }
                    else if (activeStarIndex == -1)
                    {
                        activeStarIndexIntReference.SetValue(starAbilityInstances.Length - 1);
                    }
                    // Each step waits the full movement duration, so one animation finishes before
                    // the next starts.
                    MoveOrbsAnimation(true);
                    yield return new WaitForSeconds(starAbilityMovementDuration);

                }
            }

            Debug.Log("InitializeOrionOrbs - activeStarIndex: " + activeStarIndex);
            Debug.Log("InitializeOrionOrbs - activeStarAbilityInstance: " + activeStarAbilityInstance.StarAbility);

        }

        public void OnMoveOrbs(int movementAmount)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(MoveOrbs(movementAmount));

            // The move is always queued, but the switch to the queue state is skipped while
            // rerolling, drawing dice or in the no-interaction state. In those states this method
            // leaves the move queued without running it.
            if (ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.RerollingDiceState &&
                    ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.DrawDiceState &&
                ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.NoInteractionState
                )
            {
                ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            }
        }

        private IEnumerator MoveOrbs(int movementAmount)
        {
            // The sign gives the direction and the absolute value the step count. Zero runs no
            // steps.
            bool movingClockwise = movementAmount > 0;
            movementAmount = Mathf.Abs(movementAmount);
            int i = 0;
            while (i < movementAmount)
            {

                // Only normal constellation moves count toward the per-turn and whole-battle orb
                // counters and the achievement threshold. In the evil constellation, a step is
                // skipped once no enemy is active.
                if (!evilConstellation)
                {
                    playerDiceHolder.OrbsMovedAmount++;



                    playerDiceHolder.OrbsMovedWholeBattleAmount++;
                    if (!theworldgoesroundAchievementData.IsUnlocked())
                    {
                        if (playerDiceHolder.OrbsMovedWholeBattleAmount >= theworldgoesroundAchievementData.AchievementVariableAmount)
                        {
                            theworldgoesroundAchievementData.Unlock();
                        }
                    }
                }
                else
                {
                    if (!currentCorruptedAnimals.IsAnyEnemyActive())
                    {
                        break;
                    }


                }

                // The old active orb gets its exit call before the index moves; the new one gets
                // its entry call after the animation.
                activeStarAbilityInstance.OnExitingStar();

                int direction = movingClockwise ? 1 : -1;
                activeStarIndexIntReference.ChangeAmount(direction);

                if (activeStarIndex == starAbilityInstances.Length)
                {
                    activeStarIndexIntReference.SetValue(0);
                }
                else if (activeStarIndex == -1)
                {
                    activeStarIndexIntReference.SetValue(starAbilityInstances.Length - 1);
                }


                MoveOrbsAnimation(movingClockwise);

                if (!evilConstellation)
                {
                    orionOmensHandler.OnActivateShootingStarOmen();
                    // In the normal case, the ability reference is updated between the
                    // shooting-star and heart-fragment omen calls.
                    starAbilityReference.SetValue(activeStarAbilityInstance.StarAbility);
                    orionOmensHandler.ActivateHeartFragmentMovingOmen();

                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(moveOrbsSFX);
                }
                else
                {
                    starAbilityReference.SetValue(activeStarAbilityInstance.StarAbility);
                }

                yield return new WaitForSeconds(starAbilityMovementDuration);
                // Breaking here skips OnEnteringStar, so when the last enemy is gone, the newly
                // active orb is never entered.
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }
                activeStarAbilityInstance.OnEnteringStar();

                // A further 0.5 s pause after entering, before the next step or the end.
                yield return new WaitForSeconds(0.5f);
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }
                i++;
            }

        }

        public void OnMoveOrbsBackAndForth(int movementAmount)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(MoveOrbsBackAndForth(movementAmount));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }

        /// <summary>
        /// Each iteration is one clockwise step and then one counterclockwise step, so the net
        /// rotation is zero. Unlike OnMoveOrbs, the entry point always switches to the queue state.
        /// </summary>
        private IEnumerator MoveOrbsBackAndForth(int movementAmount)
        {
            int i = 0;
            while (i < movementAmount)
            {
                // The nested MoveOrbs runs as a child coroutine on this component and is awaited
                // before the next step.
                yield return StartCoroutine(MoveOrbs(1));
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }

                yield return StartCoroutine(MoveOrbs(-1));
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }
                i++;
            }
        }

        private void MoveOrbsAnimation(bool movingClockwise)
        {
            for (int i = 0; i < starAbilityInstances.Length; i++)
            {
                // Slot = orb index minus active index, wrapped once by adding Length. With 4 orbs
                // and active 1: orb 0 → 3, orb 1 → 0, orb 2 → 1, orb 3 → 2. The active orb always
                // ends in slot 0.
                int newIndex = i - activeStarIndex;
                if (newIndex <= -1)
                {
                    newIndex += starAbilityInstances.Length;
                }

                MoveOrbToPosition(i, newIndex, movingClockwise);
                ScaleOrb(i, newIndex);
                if (evilConstellation)
                {
                    SetDepthEvilConstellation(i, newIndex, movingClockwise);
                }
                else
                {   
                    SetDepth(i, newIndex, movingClockwise);
                }
            }
        }


        private void MoveOrbToPosition(int i, int newIndex, bool movingClockwise)
        {
            float currentAngle = starAbilityInstances[i].CurrentAngle;

            // -225 and 225 are the same points as 135 and -135, 360° apart. Only the interpolation
            // path changes, so the lerp sweeps the other way round instead of crossing the full
            // circle.
            if (movingClockwise && currentAngle == 135)
            {
                currentAngle = -225;
            }
            else if (!movingClockwise && currentAngle == -135)
            {
                currentAngle = 225;
            }

            int newAngle = 0;

            newAngle = startAbilityAngles[newIndex];

            Transform starAbilityTransform = starAbilityInstances[i].transform;
            StartCoroutine(
            CoroutineUtility.CurveRoutine
            (starAbilityMovementDuration, starAbilityMovementCurve, (t, v) =>
            {
                // v is the curve-shaped progress. The z is read each frame, so depth changes made
                // during the move are kept.
                starAbilityTransform.localPosition = GetPointOnCirclePerimeter(Mathf.Lerp(currentAngle, newAngle, v), starAbilityTransform.localPosition.z);
            })
            );

            // The stored angle becomes the target at once, before the tween ends. A later call
            // therefore starts from the target, not from the in-flight position.
            starAbilityInstances[i].SetCurrentAngle(newAngle);
        }

        /// <summary>
        /// Angle 0 gives (cx, cy + radiusY), and angle 90 gives (cx + radiusX, cy). Sine drives x
        /// and cosine drives y, so angles are measured from the top.
        /// </summary>
        private Vector3 GetPointOnCirclePerimeter(float angle, float posZ)
        {
            Vector3 position;

            position.x = centerTransform.localPosition.x + radiusX * Mathf.Sin(angle * Mathf.Deg2Rad);
            position.y = centerTransform.localPosition.y + radiusY * Mathf.Cos(angle * Mathf.Deg2Rad);
            position.z = posZ;

            return position;
        }
        private void ScaleOrb(int i, int newIndex)
        {
            float newScaling = 0;
            if (evilConstellation)
            {
                if (newIndex >= 2)
                {
                    newScaling = starAbilityOnBackScale;
                }
                else
                {
                    newScaling = starAbilityOnFrontScale;
                }
            }
            else
            {

                // Same slot-to-scale rule as in Start.
                if (newIndex == 1 || newIndex == 2)
                {
                    newScaling = starAbilityOnBackScale;
                }
                else
                {
                    newScaling = starAbilityOnFrontScale;
                }
            }

            // The default scale is stored at once. The DOTween scale tween starts only if the
            // current scale differs from the target.
            starAbilityInstances[i].SetDefaultScale(newScaling);
            if (starAbilityInstances[i].transform.localScale != Vector3.one * newScaling)
            {
                starAbilityInstances[i].transform.DOScale(Vector3.one * newScaling, starAbilityMovementDuration);
            }
        }

        private void SetDepth(int i, int newIndex, bool movingClockwise)
        {

            // Normal layout: slots 0 and 3 go to front depth at once. Slots 1 and 2 go to back
            // depth, either at once or after the delay, depending on direction. Slots beyond 3 are
            // left unchanged.
            if (newIndex == 0 || newIndex == 3)
            {
                starAbilityInstances[i].transform.SetLocalZ(starAbilityOnFrontDepth);
                return;
            }

            if (newIndex == 1)
            {
                if (movingClockwise)
                {
                    starAbilityInstances[i].transform.SetLocalZ(starAbilityOnBackDepth);
                }
                else
                {
                    SetDepthZeroWithDelay(i);
                }

                return;
            }

            if (newIndex == 2)
            {

                if (movingClockwise)
                {
                    SetDepthZeroWithDelay(i);
                }
                else
                {
                    starAbilityInstances[i].transform.SetLocalZ(starAbilityOnBackDepth);
                }

                return;
            }
        }

        private void SetDepthEvilConstellation(int i, int newIndex, bool movingClockwise)
        {

            // Evil layout: slots 0 and 1 are front, and slots 2 and 3 take the delayed or
            // immediate back depth, depending on direction.
            if (newIndex == 0 || newIndex == 1)
            {
                starAbilityInstances[i].transform.SetLocalZ(starAbilityOnFrontDepth);
                return;
            }

            if (newIndex == 2)
            {
                if (movingClockwise)
                {
                    starAbilityInstances[i].transform.SetLocalZ(starAbilityOnBackDepth);
                }
                else
                {
                    SetDepthZeroWithDelay(i);
                }

                return;
            }

            if (newIndex == 3)
            {

                if (movingClockwise)
                {
                    SetDepthZeroWithDelay(i);
                }
                else
                {
                    starAbilityInstances[i].transform.SetLocalZ(starAbilityOnBackDepth);
                }

                return;
            }
        }

        private void SetDepthZeroWithDelay(int i)
        {
            // Sets back depth after two thirds of the movement duration. For example, a duration
            // of 0.6 gives 0.4 s.
            InvokeAlternatives.Invoke(this, starAbilityMovementDuration * 2 / 3, () => starAbilityInstances[i].transform.SetLocalZ(starAbilityOnBackDepth));
        }

        /// <summary>
        /// Forwards the end of turn to whichever orb is active now.
        /// </summary>
        public void OnEndPlayerTurn()
        {
            activeStarAbilityInstance.OnEndTurnStarAbility();
        }

        public void OnStartPlayerTurn()
        {
            activeStarAbilityInstance.OnStartTurnStarAbility();
        }

        public void OnActivateStarAbility(int activationAmount)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ActivateStarAbility(activationAmount));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }

        /// <summary>
        /// If starAbilityToCast is given, it is cast on every iteration instead of the active orb.
        /// An amount of zero or less does nothing. A break stops the remaining activations once no
        /// enemy is active.
        /// </summary>
        public IEnumerator ActivateStarAbility(int activationAmount, StarAbility starAbilityToCast = null)
        {
            int i = 0;
            while (i < activationAmount)
            {
                if (starAbilityToCast != null)
                {
                    starAbilityToCast.OnActivateStarAbility();
                }
                else
                {
                    activeStarAbilityInstance.OnActivateStarAbility();
                }
                if (!evilConstellation)
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(activateOrbSFX);
                }

                yield return StartCoroutine(ActivateStarAbilityDelay(i, activationAmount));
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }
                i++;
            }
        }

        private IEnumerator ActivateStarAbilityDelay(int i, int activationAmount)
        {
            // With the flag set, every activation waits 0.5 s. Otherwise the waits are 0.5 s
            // between activations and 0.25 s after the last. Example with amount 3 and no flag:
            // 0.5, 0.5, 0.25.
            if (lastStarActivationWithDelay)
            {

                yield return new WaitForSeconds(0.5f);
                // The flag is cleared only when the delay runs for the last index of a loop.
                if (i == activationAmount - 1)
                {
                    lastStarActivationWithDelay = false;
                }
            }
            else
            {
                if (i < activationAmount - 1)
                {
                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    yield return new WaitForSeconds(0.25f);

                }
            }
        }
        public void OnActivateAllStarsAbilities(int activationAmount)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ActivateAllStarsAbilities(activationAmount));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }

        /// <summary>
        /// Each iteration activates every orb, but plays the activation sound once.
        /// </summary>
        private IEnumerator ActivateAllStarsAbilities(int activationAmount)
        {
            int i = 0;
            while (i < activationAmount)
            {
                for (int j = 0; j < starAbilityInstances.Length; j++)
                {
                    starAbilityInstances[j].OnActivateStarAbility();
                }
                if (!evilConstellation)
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(activateOrbSFX);
                }

                yield return StartCoroutine(ActivateStarAbilityDelay(i, activationAmount));
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }

                i++;
            }
        }

        public void OnActivateRandomStarAbility(int activationAmount)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ActivateRandomStarAbility(activationAmount));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }

        private IEnumerator ActivateRandomStarAbility(int activationAmount)
        {
            int i = 0;
            while (i < activationAmount)
            {
                // One orb, chosen by PickRandom, is activated per iteration.
                starAbilityInstances.PickRandom().OnActivateStarAbility();
                if (!evilConstellation)
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(activateOrbSFX);
                }

                yield return StartCoroutine(ActivateStarAbilityDelay(i, activationAmount));
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }
                i++;
            }

        }


        /// <summary>
        /// Destroys the parent object, which removes this component along with it.
        /// </summary>
        public void OnCorruptedOrionPurified()
        {
            Destroy(transform.parent.gameObject);
        }
    }
}
