/*
 * Sets up a battle scene. SetupScene stops the current music, checks the Sothis tutorial, runs the
 * base setup, then starts a normal battle with the dice reset. InstantiateAmbushBattleScene skips
 * the tutorial check and starts an ambush.
 */
using FMODUnity;
using GalreNia.Events;
using GalreNia.Singletons;
using UnityEngine;
using static UnityEngine.GraphicsBuffer;


namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleSetup", menuName = "Data/BattleSceneSetups/BattleSetup")]
    public class BattleSetup : BattleSceneSetup
    {
        [SerializeField] private VoidEvent OnStopCurrentBGM;

        public override void SetupScene()
        {
            OnStopCurrentBGM.Raise();
            ReferenceSingleton<GameStateManager>.Instance.CheckSothisTutorial();

            base.SetupScene();
            ReferenceSingleton<BattleHandler>.Instance.InitializeBattle(false, true, false);
        }

        public void InstantiateAmbushBattleScene()
        {
            OnStopCurrentBGM.Raise();

            base.SetupScene();
            ReferenceSingleton<BattleHandler>.Instance.InitializeBattle(true, true, false);
        }

        /// <summary>
        /// Left empty so this setup starts no music of its own.
        /// </summary>
        public override void PlayBGM()
        {
        }
    }
}
