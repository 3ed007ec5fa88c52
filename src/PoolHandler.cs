using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-wide object pool, one pool per prefab, keyed by the prefab's name. GetObject hands out a
/// stored instance (or instantiates a new one) and activates it; StoreObject deactivates an
/// instance and keeps it under this object until it is asked for again.
/// </summary>
public class PoolHandler : ReferenceSingleton<PoolHandler>
{
    [Header("Pools")]
    [Tooltip("Prefabs pooled from the start; others are added at runtime through AddPool.")]
    [SerializeField] private List<GameObject> pooledPrefabs = new List<GameObject>();

    private class Pool
    {
        public GameObject prefab;
        public readonly List<GameObject> storedObjects = new List<GameObject>();
    }

    private readonly Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

    /// <summary>
    /// The pool each handed-out instance belongs to, so StoreObject finds it whatever the object
    /// has been renamed to.
    /// </summary>
    private readonly Dictionary<GameObject, Pool> poolByObject = new Dictionary<GameObject, Pool>();

    /// <summary>
    /// Delayed stores still waiting; a newer store or get of the same object replaces or cancels
    /// them, so a stale timer never takes back an object that was handed out again.
    /// </summary>
    private readonly Dictionary<GameObject, Coroutine> pendingStores = new Dictionary<GameObject, Coroutine>();

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < pooledPrefabs.Count; i++)
        {
            if (pooledPrefabs[i] != null)
            {
                AddPool(pooledPrefabs[i]);
            }
        }
    }

    /// <summary>
    /// Registers a pool for the prefab under its name. A name that already has a pool is left as
    /// it is.
    /// </summary>
    public void AddPool(GameObject prefab)
    {
        if (pools.ContainsKey(prefab.name))
        {
            return;
        }

        Pool pool = new Pool();
        pool.prefab = prefab;
        pools.Add(prefab.name, pool);
    }

    #region GetObject

    /// <summary>
    /// Returns an active instance at the scene root, or null when no pool has this name.
    /// </summary>
    public GameObject GetObject(string prefabName)
    {
        return Spawn(prefabName, null, false, Vector3.zero);
    }

    /// <summary>
    /// Returns an active instance placed under parent with the prefab's local position, rotation
    /// and scale, or null when no pool has this name.
    /// </summary>
    public GameObject GetObject(string prefabName, Transform parent)
    {
        return Spawn(prefabName, parent, false, Vector3.zero);
    }

    /// <summary>
    /// Returns an active instance at the given world position at the scene root, or null when no
    /// pool has this name.
    /// </summary>
    public GameObject GetObject(string prefabName, Vector3 position)
    {
        return Spawn(prefabName, null, true, position);
    }

    /// <summary>
    /// Same as GetObject(prefabName), and the instance goes back to the pool after storeDelay
    /// seconds.
    /// </summary>
    public GameObject GetObject(string prefabName, float storeDelay)
    {
        GameObject obj = GetObject(prefabName);
        if (obj != null)
        {
            StoreObject(obj, storeDelay);
        }
        return obj;
    }

    public GameObject GetObject(string prefabName, Vector3 position, float storeDelay)
    {
        GameObject obj = GetObject(prefabName, position);
        if (obj != null)
        {
            StoreObject(obj, storeDelay);
        }
        return obj;
    }

    private GameObject Spawn(string prefabName, Transform parent, bool usePosition, Vector3 position)
    {
        Pool pool;
        if (!pools.TryGetValue(prefabName, out pool))
        {
            return null;
        }

        GameObject obj = TakeStoredObject(pool);
        Transform prefabTransform = pool.prefab.transform;

        if (obj == null)
        {
            obj = usePosition
                ? Instantiate(pool.prefab, position, prefabTransform.rotation, parent)
                : Instantiate(pool.prefab, parent);
            obj.name = pool.prefab.name;
            poolByObject[obj] = pool;
            return obj;
        }

        // A reused instance starts from the prefab's transform, as a new one would.
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = prefabTransform.localPosition;
        obj.transform.localRotation = prefabTransform.localRotation;
        obj.transform.localScale = prefabTransform.localScale;
        if (usePosition)
        {
            obj.transform.position = position;
        }

        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Takes the oldest stored instance, skipping any destroyed while stored.
    /// </summary>
    private GameObject TakeStoredObject(Pool pool)
    {
        while (pool.storedObjects.Count > 0)
        {
            GameObject obj = pool.storedObjects[0];
            pool.storedObjects.RemoveAt(0);

            if (obj != null)
            {
                return obj;
            }
        }

        return null;
    }

    #endregion

    #region StoreObject

    /// <summary>
    /// Deactivates the object and keeps it under this handler for reuse. An object that did not
    /// come from a pool joins the pool named after it. Storing an already stored object does
    /// nothing.
    /// </summary>
    public void StoreObject(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        CancelPendingStore(obj);

        Pool pool;
        if (!poolByObject.TryGetValue(obj, out pool))
        {
            if (!pools.TryGetValue(obj.name, out pool))
            {
                AddPool(obj);
                pool = pools[obj.name];
            }
            poolByObject[obj] = pool;
        }

        if (pool.storedObjects.Contains(obj))
        {
            return;
        }

        obj.SetActive(false);
        obj.transform.SetParent(transform, false);
        pool.storedObjects.Add(obj);
    }

    /// <summary>
    /// Stores the object after delay seconds of scaled time.
    /// </summary>
    public void StoreObject(GameObject obj, float delay)
    {
        if (obj == null)
        {
            return;
        }

        CancelPendingStore(obj);
        pendingStores[obj] = StartCoroutine(StoreObjectDelayed(obj, delay));
    }

    private IEnumerator StoreObjectDelayed(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);

        pendingStores.Remove(obj);
        StoreObject(obj);
    }

    private void CancelPendingStore(GameObject obj)
    {
        Coroutine pending;
        if (pendingStores.TryGetValue(obj, out pending))
        {
            pendingStores.Remove(obj);
            if (pending != null)
            {
                StopCoroutine(pending);
            }
        }
    }

    #endregion
}
