/*
 * Builds and keeps the on-screen row of the player's omens. OnInitializeOmensPanel resets every
 * listed handler asset and the shuffle flag, then spawns one pooled OmenInstance for each runtime
 * omen. The reset comes first, so whatever each omen's Initialize puts on the handlers lands on
 * cleared state. Reward methods add an omen, sometimes after a blessing VFX delay. Destroy methods
 * remove an omen once its DestroyOmen call hands back control. The grid layout is enabled around
 * each change and disabled a frame later, so it arranges new children once and then stays fixed.
 */
using System.Collections.Generic;
using GalreNia;
using GalreNia.Events;
using GalreNia.Extensions;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class OmensPanel : MonoBehaviour
    {
        [Header("Resettable SOs")]
        [SerializeField] private OmensHandler[] resettableOmensHandlers;
        [SerializeField] private BoolReference shuffleOmenActiveBoolReference;

        [Header("Components")]
        [SerializeField] private GameObject omenInstancePrefab;
        [SerializeField] private PlayerCurrentOmens playerCurrentOmens;
        [SerializeField] private FlexibleGridLayout flexibleGridLayout;

        [Header("Events")]
        [SerializeField] private BoolEvent OnFadeEpicShopCanvas;
        [SerializeField] private VoidEvent OnAfterRewardFadeInCanvasAndUpdateEventsPanel;
        [SerializeField] private float vfxDelay = 2f;

        [Header("VFX")] 
        [SerializeField] private GameObject gainingBlessingVFX;

        public void OnInitializeOmensPanel()
        {
            ResetSOs();
            
            InitializeOmens();
        }

        private void ResetSOs()
        {
            for (int i = 0; i < resettableOmensHandlers.Length; i++)
            {
                resettableOmensHandlers[i].ResetSO();
            }

            shuffleOmenActiveBoolReference.SetValue(false);
        }

        private void InitializeOmens()
        {
            // ActiveOmens is rebuilt from scratch; RuntimeOmens is kept and replayed to respawn
            // the instances.
            playerCurrentOmens.ActiveOmens.Clear();
            
            for (int i = 0; i < playerCurrentOmens.RuntimeOmens.Count; i++)
            {
                SpawnOmen(playerCurrentOmens.RuntimeOmens[i]);
            }

            // Waits one frame so the layout can place the spawned omens before it is switched off.
            InvokeAlternatives.InvokeAfterFrame(this, () => { flexibleGridLayout.enabled = false;});
        }

        private void SpawnOmen(RuntimeOmenData runtimeOmenData)
        {
            OmenData omenData = runtimeOmenData.OmenData;
            // The OmenData's counter and used flag are reset before it is bound to a new instance.
            // The saved count reaches the instance separately through Initialize.
            omenData.RestartCounter();
            omenData.ToggleAlreadyUsed(false);
            
            // Instances come from the pool, keyed by the prefab's name, and are parented to this
            // panel.
            OmenInstance newOmenInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(omenInstancePrefab.name, transform).GetComponent<OmenInstance>();
            newOmenInstance.Initialize(omenData, runtimeOmenData.OmenCounter);
            omenData.Initialize(newOmenInstance);
            
            playerCurrentOmens.ActiveOmens.Add(newOmenInstance);
        }

        public void OnDestroyRandomOmen()
        {
            // Picks from a duplicate of RuntimeOmens; the real removal happens later, inside the
            // callback.
            List<RuntimeOmenData> runtimeOmensDuplicate = playerCurrentOmens.RuntimeOmens.Duplicate();
            RuntimeOmenData omenToDestroy = runtimeOmensDuplicate.PickRandom();

            // Every active instance whose OmenData matches the pick gets DestroyOmen.
            // RuntimeOmens.Remove, however, drops only the one picked entry.
            for (int i = 0; i < playerCurrentOmens.ActiveOmens.Count; i++)
            {
                OmenInstance omenInstance = playerCurrentOmens.ActiveOmens[i];
                if (omenInstance.OmenData == omenToDestroy.OmenData)
                {
                    omenInstance.DestroyOmen(DestroyCallback);
                }

                // Passed to DestroyOmen to run when it finishes. It is declared inside the loop,
                // so each callback captures its own iteration's omenInstance. It pools the object,
                // drops it from both lists, notifies the OmenData, and enables the layout for one
                // frame.
                void DestroyCallback()
                {
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(omenInstance.gameObject);

                    playerCurrentOmens.ActiveOmens.Remove(omenInstance);
                    playerCurrentOmens.RuntimeOmens.Remove(omenToDestroy);
                    omenInstance.OmenData.OmenRemoved();

                    flexibleGridLayout.enabled = true;
                    UnityAction preventLayoutRefresh = () => { flexibleGridLayout.enabled = false;};
                    this.InvokeAfterFrame(preventLayoutRefresh);
                }
            }
        }

        public void OnOmenRewardChosen(OmenData omenData)
        {
            // Spawning is wrapped in a delegate so it can run at once or after the VFX delay.
            UnityAction spawnOmenAction = () =>
            {
                flexibleGridLayout.enabled = true;

                RuntimeOmenData runtimeOmenData = new RuntimeOmenData(omenData, 0);
                
                SpawnOmen(runtimeOmenData);
                // The new entry starts at counter 0 and is added to RuntimeOmens only after its
                // instance is spawned.
                playerCurrentOmens.RuntimeOmens.Add(runtimeOmenData);

                UnityAction preventLayoutRefresh = () => { flexibleGridLayout.enabled = false;};
                this.InvokeAfterFrame(preventLayoutRefresh);
            };

            // The VFX path needs effects enabled and reward animations not disabled. On that path
            // the omen appears vfxDelay seconds later, 2 by default.
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && !ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                GainingBlessingVFX vfx = ReferenceSingleton<VFXHandler>.Instance.GetVFX(gainingBlessingVFX, 4f).GetComponent<GainingBlessingVFX>();
                vfx.Initialize(omenData);
                this.Invoke(vfxDelay, () =>
                {
                    spawnOmenAction?.Invoke();
                });
            }
            else
            {
                spawnOmenAction.Invoke();
            }
        }
        
        /// <summary>
        /// Fades the shop canvas out for the VFX and back in after vfxDelay. OnOmenRewardChosen
        /// waits the same delay before spawning, so both land together.
        /// </summary>
        public void OnOmenRewardChosenShop(OmenData omenData)
        {
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && !ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                OnFadeEpicShopCanvas.Raise(false);
                this.Invoke(vfxDelay, () =>
                {
                    OnFadeEpicShopCanvas.Raise(true);
                });
            }
                
            OnOmenRewardChosen(omenData);
        }

        /// <summary>
        /// The follow-up event fires vfxDelay + 1 seconds after the reward when VFX play, one
        /// second after the spawn, or a frame later otherwise.
        /// </summary>
        public void OnOmenRewardChosenEvent(OmenData omenData)
        {
            OnOmenRewardChosen(omenData);

            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && !ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                this.Invoke(vfxDelay + 1f, () =>
                {
                    OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise();
                });
            }
            else
            {
                this.InvokeAfterFrame(() =>
                {
                    OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise();
                });
            }
        }

        public void OnDebugOmenRewardChosen(OmenData omenData)
        {
            OnOmenRewardChosen(omenData);
        }
        
        public void OnReceiveRandomOmenReward(OmenData omenData)
        {
            OnOmenRewardChosen(omenData);
        }

        /// <summary>
        /// Unlike OnDestroyRandomOmen, this removes only from ActiveOmens and leaves RuntimeOmens
        /// untouched. It also enables the layout before the loop rather than in the callback.
        /// </summary>
        public void OnDestroyOmen(OmenData omenData)
        {
            flexibleGridLayout.enabled = true;
            
            for (int i = 0; i < playerCurrentOmens.ActiveOmens.Count; i++)
            {
                OmenInstance omenInstance = playerCurrentOmens.ActiveOmens[i];
                if (omenInstance.OmenData == omenData)
                {
                    omenInstance.DestroyOmen(DestroyCallback);
                }

                void DestroyCallback()
                {
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(omenInstance.gameObject);
                    playerCurrentOmens.ActiveOmens.Remove(omenInstance);
                    omenData.OmenRemoved();

                    UnityAction preventLayoutRefresh = () => { flexibleGridLayout.enabled = false;};
                    this.InvokeAfterFrame(preventLayoutRefresh);
                }
            }
        }

        /// <summary>
        /// Stops the blinking feedback on each active instance.
        /// </summary>
        public void OnEndOfBattleInitialize()
        {
            for (int i = 0; i < playerCurrentOmens.ActiveOmens.Count; i++)
            {
                playerCurrentOmens.ActiveOmens[i].StopBlinkingFeedback();
            }
        }
    }
}
