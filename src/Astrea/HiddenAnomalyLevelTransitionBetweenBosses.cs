using System.Collections;
using GalreNia;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Pooled panel shown when the first boss of the hidden anomaly level is purified. It saves
    /// that the second boss comes next, covers the board while the battle is cleared, and starts
    /// the battle against the second boss (BattleHandler picks its package from the player data).
    /// </summary>
    public class HiddenAnomalyLevelTransitionBetweenBosses : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private PlayerData playerData;
        [SerializeField] private SaveSystem saveSystem;

        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        [Header("Timing")]
        [SerializeField] private float delayBeforeSecondBoss = 1.5f;

        [Header("Events")]
        [SerializeField] private GalreNia.Events.VoidEvent OnStoreAllCorruptedAnimalsPurified;

        public void Initialize()
        {
            // Written before the transition, so a game closed during it reloads into the second
            // boss battle.
            playerData.HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss = true;
            saveSystem.HiddenAnomalyLevelFirstBossDefeatedSave();
            saveSystem.SaveDiceInventoryCompanionOmenPlayerRun();

            fadeCanvasGroup.Fade(true);
            ReferenceSingleton<CoroutineHandler>.Instance.Run(TransitionToSecondBoss());
        }

        private IEnumerator TransitionToSecondBoss()
        {
            // The second battle starts with a reset bag.
            yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.ResetPlayerDiceBag());
            ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();

            OnStoreAllCorruptedAnimalsPurified.Raise();
            yield return new WaitForSeconds(delayBeforeSecondBoss);

            ReferenceSingleton<BattleHandler>.Instance.PickCorruptedAnimalsToBattle();
            ReferenceSingleton<BattleHandler>.Instance.InitializeBattle(false, false, true);

            fadeCanvasGroup.Fade(false, () =>
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
            });
        }
    }
}
