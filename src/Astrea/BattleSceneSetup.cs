/*
 * Base scene setup: SetupScene resets the map handler's current reward counter, then plays
 * background music by raising OnPlayBGM; both methods are virtual.
 */
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    public class BattleSceneSetup : ScriptableObject
    {
        [SerializeField] protected MapHandler mapHandler;
        [SerializeField] private bool battleSetup;
        [SerializeField] [HideIf("battleSetup")] protected VoidEvent OnPlayBGM;
        
        public virtual void SetupScene()
        {
            mapHandler.ResetCurrentRewardCounter();
            
            PlayBGM();
        }

        public virtual void PlayBGM()
        {
            OnPlayBGM.Raise();
        }
    }
}
