/*
 * Runs the physical dice roll and reads the result from the face positions. SetupDiceToRoll stores
 * the completion callback and readies the rigidbody with gravity and collider off. RollDice
 * switches both on, applies a random spin and impulse, and starts a watcher coroutine. The watcher
 * waits until the speed drops below a threshold or a fallback time runs out. It then picks the
 * face with the lowest world Z, plays the landing VFX and sound, and freezes the body. After 0.2
 * seconds it hands the face index to the dice and calls the stored callback.
 */
namespace Astrea
{
    using System.Collections;
    using GalreNia;
    using GalreNia.Variables;
    using UnityEngine;

    public class DiceRolling : MonoBehaviour
    {
        [Header("Rolling Dice")]
        [SerializeField] private float force;
        [SerializeField] private Vector3 dirMinTorque;
        [SerializeField] private Vector3 dirMaxTorque;
        [SerializeField] private float zForceMultiplier;
        [SerializeField] private float stopingDiceRollingRange;
        [SerializeField] private float diceNotReachingStoppingDiceRollingRangeFallbackDuration;

        [Header("Trail")]
        [SerializeField] private GameObject diceRolledVFXPrefab;

        [Header("Components")]
        [SerializeField] private DiceFaceInstance3D[] diceFaceInstances;
        [SerializeField] private Rigidbody rb;
        [SerializeField] private MeshCollider meshCollider;
        [SerializeField] private DiceInstance diceInstance;
        [SerializeField] private DiceVisuals diceVisuals;

        [Header("SFX")]
        [SerializeField] private FMODUnity.EventReference uiDiceRollShine;
        [SerializeField] private FMODUnity.EventReference uiDiceRollSingle;

        private Coroutine diceRollingSFXDelayCoroutine;


        private System.Action afterRolledAction;

        /// <summary>
        /// Counts seconds the dice has spent above the stopping speed, so a dice that never settles
        /// still finishes.
        /// </summary>
        private float diceNotReachingStoppingDiceRollingRangeFallbackTimer;

        private Dice dice => diceInstance.Dice;

        /// <summary>
        /// Collider and gravity stay off until RollDice, so the dice does not fall or collide
        /// before the roll starts.
        /// </summary>
        public void SetupDiceToRoll(System.Action afterRolledAction)
        {
            meshCollider.sharedMesh = dice.DiceTier.DiceMesh;

            this.afterRolledAction = afterRolledAction;
            rb.useGravity = false;
            rb.isKinematic = false;
            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            meshCollider.enabled = false;
        }

        public void RollDice()
        {
            diceInstance.SetDiceState(DiceState.Rolling);
            diceVisuals.OnRollDice();

            // Started before the forces are applied; the watcher first waits half a second, so the
            // impulse has already given the body speed by its first check.
            CoroutineHandler.Instance.StartCoroutine(CheckIfStopedRolling());

            rb.transform.eulerAngles = new Vector3(RandomUtilities.RandomInt(-360, 360), RandomUtilities.RandomInt(-360, 360), RandomUtilities.RandomInt(-360, 360));
            rb.useGravity = true;
            meshCollider.enabled = true;
            float xTorque = RandomUtilities.RandomFloatWithSeed(dirMinTorque.x, dirMaxTorque.x);
            float yTorque = RandomUtilities.RandomFloatWithSeed(dirMinTorque.y, dirMaxTorque.y);
            float zTorque = RandomUtilities.RandomFloatWithSeed(dirMinTorque.z, dirMaxTorque.z);
            rb.AddTorque(xTorque, yTorque, zTorque);
            // The impulse is the point from GetPointOnCirclePerimeter times force, not a unit
            // direction.
            rb.AddForce(GetPointOnCirclePerimeter(transform.position, 100, RandomUtilities.RandomInt(0, 360)) * force, ForceMode.Impulse);
        }

        /// <summary>
        /// Example: center (1, 2, z) at angle 90 gives (101, 2, zForceMultiplier); angle 0 gives
        /// (1, 102, zForceMultiplier). The center's Z is ignored.
        /// </summary>
        private Vector3 GetPointOnCirclePerimeter(Vector3 center, float radius, int angle)
        {
            Vector3 pos;
            pos.x = center.x + radius * Mathf.Sin(angle * Mathf.Deg2Rad);
            pos.y = center.y + radius * Mathf.Cos(angle * Mathf.Deg2Rad);
            pos.z = zForceMultiplier;
            return pos;
        }

        private IEnumerator CheckIfStopedRolling()
        {
            diceNotReachingStoppingDiceRollingRangeFallbackTimer = 0;
            yield return new WaitForSeconds(0.5f);
            // Polls once per frame. The fallback check runs before the Z clamp, so the loop leaves
            // early once the timer reaches the fallback duration even if the dice is still moving.
            while (rb.velocity.magnitude > stopingDiceRollingRange)
            {
                diceNotReachingStoppingDiceRollingRangeFallbackTimer += Time.deltaTime;
                if (diceNotReachingStoppingDiceRollingRangeFallbackTimer >= diceNotReachingStoppingDiceRollingRangeFallbackDuration)
                {
                    break;
                }

                // A dice at Z 2 or beyond is put back at (0, 0, -2).
                if (transform.position.z >= 2)
                {
                    transform.position = Vector3.back * 2;
                }
                yield return new WaitForEndOfFrame();
            }

            int rolledDiceFaceIndex = GetRolledDiceFaceIndex();
            StopedRollingVFX(rolledDiceFaceIndex);
            StopedRollingSetRB();
            yield return new WaitForSeconds(0.2f);
            StopedRolling(rolledDiceFaceIndex);
        }

        /// <summary>
        /// The face with the lowest world Z counts as rolled; ties keep the first one. Example: Z
        /// values 0.3, -0.5, 0.1 give index 1. Faces at Z 1000 or more are never picked, and an
        /// empty array returns 0.
        /// </summary>
        private int GetRolledDiceFaceIndex()
        {
            int rolledDiceFaceIndex = 0;
            float minZ = 1000;
            for (int i = 0; i < diceFaceInstances.Length; i++)
            {
                if (diceFaceInstances[i].transform.position.z < minZ)
                {
                    minZ = diceFaceInstances[i].transform.position.z;
                    rolledDiceFaceIndex = i;
                }
            }
            return rolledDiceFaceIndex;
        }

        /// <summary>
        /// The VFX spawns at the face with the highest Z, the side opposite the rolled face. If
        /// none is above -1000 it spawns at the world origin.
        /// </summary>
        private void StopedRollingVFX(int rolledDiceFaceIndex)
        {
            float baseZ = -1000;
            Vector3 basePosition = Vector3.zero;
            for (int i = 0; i < diceFaceInstances.Length; i++)
            {
                if (diceFaceInstances[i].transform.position.z > baseZ)
                {
                    baseZ = diceFaceInstances[i].transform.position.z;
                    basePosition = diceFaceInstances[i].transform.position;
                }
            }

            GameObject diceTrail = PoolHandler.Instance.GetObject(diceRolledVFXPrefab.name, 1.0f);
            diceTrail.transform.position = basePosition;

            ParticleSystem.MainModule newDiceTrailColor = diceTrail.GetComponent<ParticleSystem>().main;
            SFXHandler.Instance.PlaySFX(uiDiceRollShine);
            // The trail colour comes from the rolled face's action: the colour reference when
            // enabled, otherwise ActionColor.
            BaseBattleActionData baseBattleActionData = dice.GetDiceFaces()[rolledDiceFaceIndex].BattleAction.BaseBattleActionData;
            if (baseBattleActionData.EnableColorReference)
            {
                newDiceTrailColor.startColor = baseBattleActionData.colorReference.Value;
            }
            else
            {
                newDiceTrailColor.startColor = (UnityEngine.ParticleSystem.MinMaxGradient)baseBattleActionData.ActionColor;
            }
        }

        private void StopedRollingSetRB()
        {
            // Unity supports speculative detection on kinematic bodies, not continuous dynamic, so
            // the mode changes along with isKinematic.
            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
            rb.isKinematic = true;
        }

        private void StopedRolling(int rolledDiceFaceIndex)
        {
            diceVisuals.StoreDiceTrailParticles();
            diceInstance.UpdateRolledActionFace(rolledDiceFaceIndex);
            afterRolledAction();
        }

        private void OnCollisionEnter(Collision other)
        {
            // Limits the single-roll sound to once per 0.2 seconds; collisions inside that window
            // play nothing.
            if (diceRollingSFXDelayCoroutine == null)
            {
                diceRollingSFXDelayCoroutine = StartCoroutine(SFXDelay());
            }
        }

        private IEnumerator SFXDelay()
        {
            SFXHandler.Instance.PlaySFX(uiDiceRollSingle);
            yield return new WaitForSeconds(0.2f);
            diceRollingSFXDelayCoroutine = null;
        }
    }
}
