/*
 * Plays the game's background music, fanfares, map ambience and pause snapshot through FMOD from
 * one persistent object that other code reaches through the static instance field. Scene loads
 * pick title music for the intro cutscene and the main menu, while the public On... methods switch
 * tracks for the map, shrine, battles and the end of a run. Most music goes through PlayBGM, which
 * tracks one current instance so that starting a new track fades the previous one out. Map
 * ambience is held separately so it can run under the map music. Stopping everything works per
 * bus, either at once or with a fade-out.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Astrea
{
    public class BackgroundMusic : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake to run; any later copy destroys itself, so other code always
        /// reaches the first object.
        /// </summary>
        public static BackgroundMusic instance;

        [Header("BGMs")]
        [SerializeField] private FMODUnity.EventReference titleScreenEventReference;
        [SerializeField] private FMODUnity.EventReference mapEventReference;
        [SerializeField] private FMODUnity.EventReference shrineEventReference;

        [Header("Fanfares")]
        [SerializeField] private FMODUnity.EventReference fanfareDefeatEventReference;
        [SerializeField] private FMODUnity.EventReference fanfareWinEventReference;

        [Header("Map Handler")]
        [SerializeField] private MapHandler mapHandler;

        [Header("Demo")]
        [SerializeField] private GameController gameController;

        // Snapshot Event Instance
        private EventInstance snapshotMenuPauseEventInstance;

        // Current EventInstance
        private EventInstance currentEventInstance;

        // Extra EventInstance
        private EventInstance titleScreenEventInstance;
        private EventInstance mapEventInstance;
        /// <summary>
        /// Map ambience is kept apart from currentEventInstance, so PlayBGM never fades it out;
        /// callers stop it explicitly before title, battle and shrine music.
        /// </summary>
        private EventInstance mapAmbienceEventInstance;
        private EventInstance shrineEventInstance;

        // Battle BackgroundMusic
        private EventInstance battleEventInstance;

        // Jingles
        private EventInstance fanfareDefeatEventInstance;
        /// <summary>
        /// Fanfares go through PlayBGM like any track, so starting one fades out whatever music was
        /// current, such as the battle theme.
        /// </summary>
        private EventInstance fanfareWinEventInstance;

        // BUSES
        private FMOD.Studio.Bus musicBus;
        /// <summary>
        /// The buses are used only for blanket stops; stopAllEvents ends every event routed to the
        /// bus, not only the instances held in these fields.
        /// </summary>
        private FMOD.Studio.Bus ambienceBus;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                // Keeps the music object, and with it the playing instances, alive across scene
                // loads.
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
                // Returning here means a duplicate never creates a snapshot or subscribes to
                // sceneLoaded, so only the surviving object reacts to scene changes.
                return;
            }

            snapshotMenuPauseEventInstance = RuntimeManager.CreateInstance("snapshot:/snapshot_menu_pause");
            SceneManager.sceneLoaded += OnSceneLoaded;

            musicBus = RuntimeManager.GetBus("bus:/Music");
            ambienceBus = RuntimeManager.GetBus("bus:/Amb");
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            // Runs on every scene load; scenes other than the intro cutscene and main menu leave
            // whatever is playing untouched.
            UpdateBGM();
        }

        private void UpdateBGM()
        {
            if (SceneManager.GetActiveScene().buildIndex == GameScenesUtils.INTRO_CUTSCENE)
            {
                // In the demo the title music is started instead by OnPlayTitleScreenBGM.
                if (!gameController.IsDemo)
                    PlayBGM(titleScreenEventReference, ref titleScreenEventInstance);
            }
            else if (SceneManager.GetActiveScene().buildIndex == GameScenesUtils.MAIN_MENU)
            {
                mapAmbienceEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                PlayBGM(titleScreenEventReference, ref titleScreenEventInstance);
            }
        }

        /// <summary>
        /// instance is passed by ref so the caller's field is replaced with the new instance, and
        /// its playback state can be checked on the next call.
        /// </summary>
        private void PlayBGM(FMODUnity.EventReference eventReference, ref EventInstance instance)
        {
            instance.getPlaybackState(out PLAYBACK_STATE playbackState);
            // If the instance for the chosen BGM is still playing, 
            // then don't stop or play it again.
            if (playbackState == PLAYBACK_STATE.PLAYING)
                return;

            // Fades out the previous track before the new one starts, so two tracks overlap only
            // during the fade.
            currentEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            instance = RuntimeManager.CreateInstance(eventReference);
            currentEventInstance = instance;
            instance.start();
            // release marks the instance for destruction once it stops; until then the handle can
            // still be stopped and queried.
            instance.release();
        }

        /// <summary>
        /// Starts the pause snapshot and pauses the SFX bus; the SFX step is skipped when no
        /// SFXHandler is registered.
        /// </summary>
        public void GamePause()
        {
            StartSnapshotMenuPauseEventInstance();

            if (ReferenceSingleton<SFXHandler>.Instance != null)
                ReferenceSingleton<SFXHandler>.Instance.SetSFXBusPaused(true);
        }

        public void GameResume()
        {
            StopSnapshotMenuPauseEventInstance();

            if (ReferenceSingleton<SFXHandler>.Instance != null)
                ReferenceSingleton<SFXHandler>.Instance.SetSFXBusPaused(false);
        }

        /// <summary>
        /// The snapshot instance is created once in Awake and reused on each start and stop, unlike
        /// the music instances, which are recreated for each play.
        /// </summary>
        public void StartSnapshotMenuPauseEventInstance()
        {
            snapshotMenuPauseEventInstance.start();
        }

        public void StopSnapshotMenuPauseEventInstance()
        {
            snapshotMenuPauseEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        /// <summary>
        /// Stops every event on the music and ambience buses at once with no fade, unlike
        /// OnStopCurrentBGM, which lets them fade.
        /// </summary>
        public void StopAllBGMAndAmbience()
        {
            musicBus.stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
            ambienceBus.stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }

        public void OnPlayTitleScreenBGM()
        {
            // Only for the demo version, in the final game the title screen music
            // gets played on the cutscene scene
            if (gameController.IsDemo)
            {
                mapAmbienceEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                PlayBGM(titleScreenEventReference, ref titleScreenEventInstance);
            }
        }

        /// <summary>
        /// Plays the title music whether or not this is the demo, unlike OnPlayTitleScreenBGM.
        /// </summary>
        public void OnPlayTitleScreenBGMAstreaPurifiedCutscene()
        {
            PlayBGM(titleScreenEventReference, ref titleScreenEventInstance);
        }

        public void OnPlayMapBGM()
        {
            PlayBGM(mapEventReference, ref mapEventInstance);
        }

        /// <summary>
        /// Chooses what plays on the map: only ambience on the heart area, silence on one
        /// particular level, and map music plus ambience everywhere else.
        /// </summary>
        public void OnGoToMap()
        {
            if (mapHandler.IsOnAstreasHeart)
            {
                // Fades the current music out and leaves only the area's ambience.
                currentEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

                PlayMapAmbience();
                return;
            }

            // Music and ambience stop only when the level index equals MapLevels.Count - 2: with 5
            // levels, index 3 goes silent and any other index plays map music. An empty list
            // always takes the music branch.
            if (mapHandler.CurrentAreaLevelIndex != mapHandler.Map.MapLevels.Count - 2
                || mapHandler.Map.MapLevels.Count == 0)
            {
                PlayBGM(mapEventReference, ref mapEventInstance);
                PlayMapAmbience();
            }
            else
            {
                mapAmbienceEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                currentEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
        }

        /// <summary>
        /// Ambience bypasses PlayBGM, so it never replaces currentEventInstance and can play under
        /// the map music.
        /// </summary>
        private void PlayMapAmbience()
        {
            var mapEnviromentAudioData = mapHandler.CurrentArea.AreaEnviromentData;
            if (mapEnviromentAudioData.EnableMapAmbienceEventReference)
            {
                mapAmbienceEventInstance.getPlaybackState(out PLAYBACK_STATE playbackState);

                // Ambience that is already playing is kept, so moving between areas with ambience
                // enabled does not restart it, even if the new area names a different event.
                if (playbackState == PLAYBACK_STATE.PLAYING)
                    return;

                mapAmbienceEventInstance = RuntimeManager.CreateInstance(mapEnviromentAudioData.MapAmbienceEventReference);
                mapAmbienceEventInstance.start();
                mapAmbienceEventInstance.release();
            }
            else
            {
                // Areas with ambience disabled fade out any ambience still running.
                mapAmbienceEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
        }

        public void OnPlayBattleBGM()
        {
            mapAmbienceEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            // Battle music comes from the current area's environment data, so each area can set
            // its own track.
            FMODUnity.EventReference bgmReference = mapHandler.CurrentArea.AreaEnviromentData.BattleEventReference;
            // Normal and boss battles share battleEventInstance, so while one battle theme is
            // still playing, a call for the other returns without switching.
            PlayBGM(bgmReference, ref battleEventInstance);
        }

        public void OnPlayBossBattleBGM()
        {
            mapAmbienceEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            FMODUnity.EventReference bgmReference = mapHandler.CurrentArea.AreaEnviromentData.BattleBossEventReference;
            PlayBGM(bgmReference, ref battleEventInstance);
        }

        public void OnStopBattleBGM()
        {
            // Only the battle instance stops; currentEventInstance still refers to it until the
            // next PlayBGM call.
            battleEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        public void OnPlayerCompletelyCorrupted()
        {
            PlayBGM(fanfareDefeatEventReference, ref fanfareDefeatEventInstance);
        }

        public void OnPlayerVictory()
        {
            PlayBGM(fanfareWinEventReference, ref fanfareWinEventInstance);
        }

        public void OnPlayShrineBGM()
        {
            mapAmbienceEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            PlayBGM(shrineEventReference, ref shrineEventInstance);
        }

        public void OnStopCurrentBGM()
        {
            // Fade-out counterpart of StopAllBGMAndAmbience, covering every event on both buses.
            musicBus.stopAllEvents(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            ambienceBus.stopAllEvents(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }
}
