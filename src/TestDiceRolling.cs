/*
 * A test harness that rolls one die over and over at 100× time scale and tallies which face index
 * comes up. InitializeTest spawns a pooled DiceInstance and calls RollDice. Each roll's completion
 * callback updates the counters and rolls the same die again. This repeats until a face in the
 * current batch reaches rollingCountLimit. That face is then credited in RolledDiceCountersMacro,
 * the die is destroyed, and a new batch starts. Every counter list has six entries with indices 0
 * to 5.
 */
using System.Collections.Generic;
using Astrea;
using DG.DeAudio;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

public class TestDiceRolling : MonoBehaviour
{
    [SerializeField] private GameObject diceInstancePrefab;

    [SerializeField] private Dice diceSO;
    [SerializeField] private GalreNia.Variables.TransformReference dice3DSpawnPosition;

    [SerializeField] private ActionInstanceData actionInstanceData;

    [SerializeField] private GalreNia.Variables.FloatReference zGravityFloatReference;
    [SerializeField] private GalreNia.Variables.FloatReference timeToIncreaseGravityFloatReference;

    /// <summary>
    /// A batch ends when any face's per-batch count reaches this value.
    /// </summary>
    [SerializeField] private int rollingCountLimit = 500;

    /// <summary>
    /// True only until the first roll result of a batch has been recorded.
    /// </summary>
    private bool firstRolling = false;

    /// <summary>
    /// Tallies the face of the first roll in each batch.
    /// </summary>
    public List<RolledDiceCounter> FirstRolledDiceIndex = new List<RolledDiceCounter>()
    {
        new RolledDiceCounter(0, 0),
        new RolledDiceCounter(1, 0),
        new RolledDiceCounter(2, 0),
        new RolledDiceCounter(3, 0),
        new RolledDiceCounter(4, 0),
        new RolledDiceCounter(5, 0)
    };
    /// <summary>
    /// Per-batch tallies, rebuilt by each InitializeTest call.
    /// </summary>
    public List<RolledDiceCounter> RolledDiceCounters;
    /// <summary>
    /// Counts how many batches each face ended by reaching the limit.
    /// </summary>
    public List<RolledDiceCounter> RolledDiceCountersMacro = new List<RolledDiceCounter>()
    {
        new RolledDiceCounter(0, 0),
        new RolledDiceCounter(1, 0),
        new RolledDiceCounter(2, 0),
        new RolledDiceCounter(3, 0),
        new RolledDiceCounter(4, 0),
        new RolledDiceCounter(5, 0)
    };
    /// <summary>
    /// Tallies across all batches; this list is never reset here.
    /// </summary>
    public List<RolledDiceCounter> RolledDiceCountersSum = new List<RolledDiceCounter>()
    {
        new RolledDiceCounter(0, 0),
        new RolledDiceCounter(1, 0),
        new RolledDiceCounter(2, 0),
        new RolledDiceCounter(3, 0),
        new RolledDiceCounter(4, 0),
        new RolledDiceCounter(5, 0)   
    };

    [Button]
    private void InitializeTest()
    {
        firstRolling = true;
        
        Debug.Log("InitializeTest()");
        
        RolledDiceCounters = new List<RolledDiceCounter>()
        {
            new RolledDiceCounter(0, 0),
            new RolledDiceCounter(1, 0),
            new RolledDiceCounter(2, 0),
            new RolledDiceCounter(3, 0),
            new RolledDiceCounter(4, 0),
            new RolledDiceCounter(5, 0)
        };

        // Runs game time 100× faster so the physics rolls finish quickly; the value stays set
        // after the test.
        Time.timeScale = 100f;

        Dice dice = diceSO.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
        // Spawned at the spawn transform's position; GetComponentInChildren lets the DiceInstance
        // sit below the pooled root.
        DiceInstance diceInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceInstancePrefab.name, dice3DSpawnPosition.value.position).GetComponentInChildren<DiceInstance>();
        diceInstance.SetOriginalDice(dice);
        diceInstance.Initialize(dice, actionInstanceData, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, DiceOwnerEnum.PLAYER);

        RollDice(diceInstance);
    }

    private void RollDice(DiceInstance diceInstance)
    {
        // The callback is set before rolling, so OnRollingDiceEnded receives this same instance.
        diceInstance.SetupDiceToRoll(afterRolledAction(diceInstance));
        
        diceInstance.DiceRolling.RollDice();

        // After the configured delay, the global Physics.gravity is replaced with a vector
        // pointing along z only. This affects the whole scene, not just this die.
        InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, timeToIncreaseGravityFloatReference.Value, () => Physics.gravity = new Vector3(0, 0, zGravityFloatReference.Value));
    }

    private System.Action afterRolledAction(DiceInstance diceInstance)
    {
        return () => OnRollingDiceEnded(diceInstance);
    }

    private void OnRollingDiceEnded(DiceInstance diceInstance)
    {
        if (firstRolling)
        {
            firstRolling = false;
            
            // Only the counter whose Index equals the rolled face index is incremented.
            FirstRolledDiceIndex.InteractThroughItems((item) =>
            {
                if (item.Index == diceInstance.RolledDiceFaceIndex)
                {
                    item.Count++;
                }
            });
        }
        
        RolledDiceCounters.InteractThroughItems((item) =>
        {
            if (item.Index == diceInstance.RolledDiceFaceIndex)
            {
                item.Count++;
            }
        });
        
        RolledDiceCountersSum.InteractThroughItems((item) =>
        {
            if (item.Index == diceInstance.RolledDiceFaceIndex)
            {
                item.Count++;
            }
        });

        // Each roll adds 1 to exactly one face, so at most one count can reach the limit, and ==
        // catches it exactly. For example, with a limit of 500, face 3 hitting 500 credits index 3
        // and starts a new batch.
        for (int i = 0; i < RolledDiceCounters.Count; i++)
        {
            if (RolledDiceCounters[i].Count == rollingCountLimit)
            {
                RolledDiceCountersMacro.InteractThroughItems((item) =>
                {
                    if (item.Index == i)
                    {
                        item.Count++;
                    }
                });
                
                // The die is destroyed rather than stored back in the pool.
                Destroy(diceInstance.gameObject);
                
                // Starts a new batch: resets RolledDiceCounters, sets firstRolling and spawns a
                // fresh die.
                InitializeTest();

                return;
            }
        }

        // Below the limit, the same die is rolled again.
        RollDice(diceInstance);
    }
    
    [System.Serializable]
    public class RolledDiceCounter
    {
        public int Index;
        public int Count;

        public RolledDiceCounter(int Index, int Count)
        {
            this.Index = Index;
            this.Count = Count;
        }
    }
}
