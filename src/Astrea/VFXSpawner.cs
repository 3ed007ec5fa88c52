/*
 * An asset that holds up to three VFX prefabs, each behind its own inspector toggle, and forwards
 * spawning to the shared VFX handler. The Spawn methods do nothing while their toggle is off. The
 * Get methods hand the prefab to the handler whatever the toggle says, so callers that must
 * respect the setting should check the matching Is...Enabled method first. The player-position
 * helpers go through GetVFXOwnerPosition, which applies SetZ(80) and moves the player's spot down.
 */
using GalreNia.Extensions;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    public class VFXSpawner : ScriptableObject
    {
        [Header("VFX")]
        [SerializeField] protected bool enableVFX;
        /// <summary>
        /// ShowIf only hides the field in the inspector, so the prefab stays assigned while the
        /// toggle is off.
        /// </summary>
        [SerializeField, ShowIf("enableVFX")] private GameObject vfxPrefab;
        [SerializeField] private bool enableSecondVFX;
        [SerializeField, ShowIf("enableSecondVFX")] private GameObject secondVfxPrefab;
        [SerializeField] private bool enableThirdVFX;
        [SerializeField, ShowIf("enableThirdVFX")] private GameObject thirdVfxPrefab;
        public GameObject VfxPrefab => vfxPrefab;
        
        #region VFX Methods

        /// <summary>
        /// Returns the handler's object regardless of enableVFX, passing the delay through (0 by
        /// default).
        /// </summary>
        public GameObject GetVFX(float storeDelay = 0)
        {
            return ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(vfxPrefab, storeDelay);
        }
        
        public GameObject GetVFX(Vector3 position, float storeDelay = 0)
        {
            return ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(vfxPrefab, position, storeDelay);
        }
        
        /// <summary>
        /// Does nothing while enableVFX is off.
        /// </summary>
        public void SpawnVFX(Vector3 position, float storeDelay = 0)
        {
            if (enableVFX)
            {
                ReferenceSingleton<GalreNia.VFXHandler>.Instance.SpawnVFX(vfxPrefab, position, storeDelay);
            }
        }

        public void SpawnVFX(float storeDelay = 0)
        {
            if (enableVFX)
            {
                ReferenceSingleton<GalreNia.VFXHandler>.Instance.SpawnVFX(vfxPrefab, storeDelay);
            }
        }
        
        public void SpawnVFXOnPlayerPosition(float storeDelay = 0)
        {
            SpawnVFX(GetVFXOwnerPosition(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject),
                storeDelay);
        }
        
        /// <summary>
        /// True only when this asset's toggle and the handler's global setting both allow the
        /// effect.
        /// </summary>
        public bool IsVFXEnabled()
        {
            return enableVFX && ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled();
        }
        #endregion
        
        #region Second VFX Methods

        /// <summary>
        /// Like GetVFX, this ignores enableSecondVFX.
        /// </summary>
        public GameObject GetSecondVFX(float storeDelay = 0)
        {
            return ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(secondVfxPrefab, storeDelay);
        }
        
        public GameObject GetSecondVFX(Vector3 position, float storeDelay = 0)
        {
            return ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(secondVfxPrefab, 
                position, storeDelay);
        }

        public void SpawnSecondVFX(Vector3 position, float storeDelay = 0)
        {
            if (enableSecondVFX)
            {
                ReferenceSingleton<GalreNia.VFXHandler>.Instance.SpawnVFX(secondVfxPrefab,
                    position, storeDelay);
            }
        }
        
        public void SpawnSecondVFX(float storeDelay = 0)
        {
            if (enableSecondVFX)
            {
                ReferenceSingleton<GalreNia.VFXHandler>.Instance.SpawnVFX(secondVfxPrefab, storeDelay);
            }
        }
        
        public void SpawnSecondVFXOnPlayerPosition(float storeDelay = 0)
        {
            SpawnSecondVFX(GetVFXOwnerPosition(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject), 
                storeDelay);
        }
        
        /// <summary>
        /// Both the second toggle and the global setting must be on.
        /// </summary>
        public bool IsSecondVFXEnabled()
        {
            return enableSecondVFX && ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled();
        }
        #endregion
        
        #region Third VFX Methods

        /// <summary>
        /// Returns the third prefab's object whether or not enableThirdVFX is set.
        /// </summary>
        public GameObject GetThirdVFX(float storeDelay = 0)
        {
            return ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(thirdVfxPrefab, storeDelay);
        }
        
        public GameObject GetThirdVFX(Vector3 position, float storeDelay = 0)
        {
            return ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(thirdVfxPrefab, 
                position, storeDelay);
        }
        
        public void SpawnThirdVFX(Vector3 position, float storeDelay = 0)
        {
            if (enableThirdVFX)
            {
                ReferenceSingleton<GalreNia.VFXHandler>.Instance.SpawnVFX(thirdVfxPrefab,
                    position, storeDelay);
            }
        }

        public void SpawnThirdVFX(float storeDelay = 0)
        {
            if (enableThirdVFX)
            {
                ReferenceSingleton<GalreNia.VFXHandler>.Instance.SpawnVFX(thirdVfxPrefab, storeDelay);
            }
        }
        
        public bool IsThirdVFXEnabled()
        {
            return enableThirdVFX && ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled();
        }
        #endregion

        /// <summary>
        /// Every owner gets SetZ(80) applied. Only the battle's player is also lowered by 0.3 on y:
        /// a player at y 1.0 yields y 0.7, while an enemy at y 1.0 stays at 1.0.
        /// </summary>
        public Vector3 GetVFXOwnerPosition(GameObject VFXOwner)
        {
            // The player is recognised by reference to the handler's current player object, so any
            // other object, even a child of the player, gets no y offset.
            return VFXOwner == ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject ?
                (VFXOwner.transform.position.SetZ(80) + new Vector3(0, -0.3f)) :
                VFXOwner.transform.position.SetZ(80);
        }
    } 
}
