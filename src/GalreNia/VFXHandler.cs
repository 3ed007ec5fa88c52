/*
 * Hands out visual-effect objects from PoolHandler pools looked up by prefab name. Each getter or
 * spawner asks the pool first, and on a null result adds a pool for the prefab and asks once more.
 * A storeDelay above zero is passed on to the pool call. The disabled flag comes from the save
 * system in Start when a saved setting exists; it makes the SpawnVFX overloads return at once,
 * while the GetVFX overloads ignore it. A list of VFXHolder records links an owner and an Effect
 * to an instance, so callers can look one up, take it out, or return them all to the pool
 * together.
 */
using System.Collections.Generic;
using UnityEngine;
using Astrea;

namespace GalreNia
{
    public class VFXHandler : ReferenceSingleton<VFXHandler>
    {
        /// <summary>
        /// Filled only by AddToVFXHolders, which does not check for duplicates; lookups scan in
        /// insertion order and take the first match.
        /// </summary>
        private List<VFXHolder> VFXHolders = new List<VFXHolder>();

        [Header("Save System")]
        [SerializeField]
        private SaveSystem saveSystem;

        /// <summary>
        /// Inspector default. Start replaces it with the saved setting when one exists, and
        /// OnDisableVFXToggle changes it at runtime without saving.
        /// </summary>
        [SerializeField]
        private bool VFXDisabled = false;

        // --------------------------------------------------

        public void SetVFXDisabled(bool value)
        {
            this.VFXDisabled = value;
        }

        public bool IsVFXEnabled()
        {
            return !this.VFXDisabled;
        }

        /// <summary>
        /// Returns the handler's own list, so adding or removing through it changes what the
        /// lookups and StoreAllVFX see.
        /// </summary>
        public List<VFXHolder> GetVFXHolders()
        {
            return VFXHolders;
        }

        public void AddToVFXHolders(VFXHolder VFXHolder)
        {
            VFXHolders.Add(VFXHolder);
        }

        // --------------------------------------------------

        protected void Start()
        {
            if(saveSystem.HasDisableVFXSettingSaveKey())
            {
                SetVFXDisabled(saveSystem.LoadDisableVFXSetting());
            }
        }

        /// <summary>
        /// Finds the first holder whose owner and effect both equal the arguments, removes it from
        /// the list and returns it. With no match it returns null and leaves the list unchanged.
        /// For holders [A(owner1, fire), B(owner1, fire)], a call with owner1 and fire returns A
        /// and leaves B.
        /// </summary>
        public VFXHolder GetVFXInstanceFromVFXHoldersAndRemoveItFromList(GameObject VFXOwner, Effect effectVFX)
        {
            VFXHolder filteredVFXHolder = null;

            for (int i = 0; i < VFXHolders.Count; i++)
            {
                VFXHolder VFXHolder = VFXHolders[i];
                if(VFXHolder.VFXOwner == VFXOwner && VFXHolder.effectVFX == effectVFX)
                {
                    filteredVFXHolder = VFXHolder;
                    break;
                }
            }

            if(filteredVFXHolder != null)
            {
                VFXHolders.Remove(filteredVFXHolder);
            }

            return filteredVFXHolder;
        }

        /// <summary>
        /// Runs the same search as the method above but leaves the matched holder in the list, so
        /// repeated calls return the same record.
        /// </summary>
        public VFXHolder GetVFXInstanceFromVFXHolders(GameObject VFXOwner, Effect effectVFX)
        {
            VFXHolder filteredVFXHolder = null;

            for (int i = 0; i < VFXHolders.Count; i++)
            {
                VFXHolder VFXHolder = VFXHolders[i];
                if (VFXHolder.VFXOwner == VFXOwner && VFXHolder.effectVFX == effectVFX)
                {
                    filteredVFXHolder = VFXHolder;
                    break;
                }
            }

            return filteredVFXHolder;
        }

        public GameObject GetVFX(GameObject vfxPrefab, float storeDelay = 0f)
        {
            GameObject vfx = null;

            // TRY TO GET IT FROM POOL
            vfx = GetVFXFromPool(vfxPrefab.name, storeDelay);

            // IF NOT FOUND IN POOL, CREATE A NEW POOL
            if (vfx == null)
            {
                PoolHandler.Instance.AddPool(vfxPrefab);

                // TRY TO GET FROM POOL AGAIN
                vfx = GetVFXFromPool(vfxPrefab.name, storeDelay);
            }

            // The retry result is returned as is, with no further check after the new pool is
            // added.
            return vfx;
        }

        public GameObject GetVFX(GameObject vfxPrefab, Vector3 position, Transform parent, float storeDelay = 0f)
        {
            GameObject vfx = null;

            // TRY TO GET IT FROM POOL
            vfx = GetVFXFromPool(vfxPrefab.name, position, storeDelay);

            // IF NOT FOUND IN POOL, CREATE A NEW POOL
            if (vfx == null)
            {
                PoolHandler.Instance.AddPool(vfxPrefab);

                // TRY TO GET FROM POOL AGAIN
                vfx = GetVFXFromPool(vfxPrefab.name, position, storeDelay);
            }

            // Reparented only after the pool has placed the object at position; SetParent with one
            // argument keeps the world position, so the object stays where it was placed.
            vfx.transform.SetParent(parent);

            return vfx;
        }

        public GameObject GetVFX(GameObject vfxPrefab, Vector3 position, float storeDelay = 0f)
        {
            GameObject vfx = null;

            // TRY TO GET IT FROM POOL
            vfx = GetVFXFromPool(vfxPrefab.name, position, storeDelay);

            // IF NOT FOUND IN POOL, CREATE A NEW POOL
            if (vfx == null)
            {
                PoolHandler.Instance.AddPool(vfxPrefab);

                // TRY TO GET FROM POOL AGAIN
                vfx = GetVFXFromPool(vfxPrefab.name, position, storeDelay);
            }
            
            return vfx;
        }

        /// <summary>
        /// Does nothing when effects are disabled, so no pool is touched or created; otherwise it
        /// behaves like the matching GetVFX but discards the object.
        /// </summary>
        public void SpawnVFX(GameObject vfxPrefab, Vector3 position, float storeDelay = 0f)
        {
            if (VFXDisabled)
            {
                return;
            }

            GameObject vfx = null;

            // TRY TO GET IT FROM POOL
            vfx = GetVFXFromPool(vfxPrefab.name, position, storeDelay);

            // IF NOT FOUND IN POOL, CREATE A NEW POOL
            if (vfx == null)
            {
                PoolHandler.Instance.AddPool(vfxPrefab);

                // TRY TO GET FROM POOL AGAIN
                GetVFXFromPool(vfxPrefab.name, position, storeDelay);
            }
        }

        public void SpawnVFX(GameObject vfxPrefab, float storeDelay = 0f)
        {
            if (VFXDisabled)
            {
                return;
            }

            GameObject vfx = null;

            // TRY TO GET IT FROM POOL
            vfx = GetVFXFromPool(vfxPrefab.name, storeDelay);

            // IF NOT FOUND IN POOL, CREATE A NEW POOL
            if (vfx == null)
            {
                PoolHandler.Instance.AddPool(vfxPrefab);

                GetVFXFromPool(vfxPrefab.name, storeDelay);
            }
        }

        public void SpawnVFX(GameObject vfxPrefab, Vector3 position, Transform parent, float storeDelay = 0f)
        {
            if(VFXDisabled)
            {
                return;
            }

            // TRY TO GET IT FROM POOL
            GameObject vfx = GetVFXFromPool(vfxPrefab.name, position, storeDelay);

            // IF NOT FOUND IN POOL, CREATE A NEW POOL
            if (vfx == null)
            {
                PoolHandler.Instance.AddPool(vfxPrefab);

                // TRY TO GET FROM POOL AGAIN
                vfx = GetVFXFromPool(vfxPrefab.name, position, storeDelay);
            }

            // Reparenting happens after placement, as in the GetVFX overload with a parent.
            vfx.transform.SetParent(parent);
        }

        private GameObject GetVFXFromPool(string vfxPrefabName, float storeDelay = 0f)
        {
            // Only a delay above zero selects the delayed overload: 0.5 calls GetObject(name,
            // 0.5), while 0 or -1 calls GetObject(name).
            if (storeDelay > 0f)
            {
                return PoolHandler.Instance.GetObject(vfxPrefabName, storeDelay);
            }

            return PoolHandler.Instance.GetObject(vfxPrefabName);
        }

        private GameObject GetVFXFromPool(string vfxPrefabName, Vector3 position, float storeDelay = 0f)
        {
            if (storeDelay > 0f)
            {
                return PoolHandler.Instance.GetObject(vfxPrefabName, position, storeDelay);
            }

            return PoolHandler.Instance.GetObject(vfxPrefabName, position);
        }

        /// <summary>
        /// Takes the toggle value as the disabled state, so true turns spawning off.
        /// </summary>
        public void OnDisableVFXToggle(bool value)
        {
            SetVFXDisabled(value);
        }

        /// <summary>
        /// Hands every recorded instance back to the pool, then empties the list, so the lookup
        /// methods return null until new holders are added.
        /// </summary>
        public void StoreAllVFX()
        {
            for (int i = 0; i < VFXHolders.Count; i++)
            {
                PoolHandler.Instance.StoreObject(VFXHolders[i].VFXInstance);
            }

            VFXHolders.Clear();
        }
    }
}
