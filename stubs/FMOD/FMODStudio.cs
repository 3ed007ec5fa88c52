// Stand-in for the FMOD Studio API (FMOD, FMOD.Studio): handles whose state (playing, parameters, volumes) is kept in memory; nothing plays.
using System.Collections.Generic;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }
}

namespace FMOD.Studio
{
    /// <summary>
    /// FMOD also has STARTING, STOPPING and SUSTAINING states, but only these two exist here.
    /// </summary>
    public enum PLAYBACK_STATE { PLAYING, STOPPED }
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    // One registry for every handle: events live until stopped after release; buses and VCAs are one per path.
    internal static class StudioRegistry
    {
        internal sealed class EventState
        {
            public string Path;
            public bool Playing, Released;
            public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
        }

        internal sealed class MixerState
        {
            public float Volume = 1f;
            public bool Paused;
        }

        internal static readonly Dictionary<int, EventState> Events = new Dictionary<int, EventState>();
        internal static readonly Dictionary<string, MixerState> Mixers = new Dictionary<string, MixerState>();
        static int nextHandle;

        internal static EventInstance Create(string path)
        {
            Events[++nextHandle] = new EventState { Path = path ?? "" };
            return new EventInstance(nextHandle);
        }

        internal static MixerState Mixer(string path)
        {
            if (!Mixers.TryGetValue(path, out var state)) Mixers[path] = state = new MixerState();
            return state;
        }

        // Stopping a released instance frees it, as FMOD does.
        internal static void Stop(int handle, EventState state)
        {
            state.Playing = false;
            if (state.Released) Events.Remove(handle);
        }
    }

    public struct EventInstance
    {
        readonly int handle;
        internal EventInstance(int handle) { this.handle = handle; }

        StudioRegistry.EventState State => handle != 0 && StudioRegistry.Events.TryGetValue(handle, out var s) ? s : null;

        public bool isValid() => State != null;

        public RESULT start()
        {
            var s = State;
            if (s == null) return RESULT.ERR_INVALID_HANDLE;
            s.Playing = true;
            return RESULT.OK;
        }

        /// <summary>
        /// The mode is ignored, so the event stops at once and, if released, its handle is freed at
        /// once. In FMOD, ALLOWFADEOUT lets the fade play first.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            var s = State;
            if (s == null) return RESULT.ERR_INVALID_HANDLE;
            StudioRegistry.Stop(handle, s);
            return RESULT.OK;
        }

        public RESULT release()
        {
            var s = State;
            if (s == null) return RESULT.ERR_INVALID_HANDLE;
            s.Released = true;
            if (!s.Playing) StudioRegistry.Events.Remove(handle);
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            var s = State;
            state = s != null && s.Playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        /// <summary>
        /// Any name is stored here, whereas FMOD fails for a parameter the event does not define.
        /// The ignoreseekspeed argument is ignored.
        /// </summary>
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            var s = State;
            if (s == null) return RESULT.ERR_INVALID_HANDLE;
            s.Parameters[name] = value;
            return RESULT.OK;
        }
    }

    // A bus holds the events whose path lies under its own ("bus:/SFX" holds "event:/SFX/..."); the master bus ("bus:/") holds all.
    // A default handle (no path) is invalid, as in FMOD.
    public struct Bus
    {
        readonly string path;
        internal Bus(string path) { this.path = path; }

        public RESULT setPaused(bool paused)
        {
            if (path == null) return RESULT.ERR_INVALID_HANDLE;
            StudioRegistry.Mixer(path).Paused = paused;
            return RESULT.OK;
        }

        public RESULT stopAllEvents(STOP_MODE mode)
        {
            if (path == null) return RESULT.ERR_INVALID_HANDLE;
            string folder = path.StartsWith("bus:/") ? path.Substring(5).Trim('/') : "";
            bool master = folder.Length == 0 || folder.Equals("Master", System.StringComparison.OrdinalIgnoreCase);
            foreach (var pair in new List<KeyValuePair<int, StudioRegistry.EventState>>(StudioRegistry.Events))
                if (pair.Value.Playing && (master || pair.Value.Path.StartsWith("event:/" + folder + "/", System.StringComparison.OrdinalIgnoreCase)))
                    StudioRegistry.Stop(pair.Key, pair.Value);
            return RESULT.OK;
        }
    }

    public struct VCA
    {
        readonly string path;
        internal VCA(string path) { this.path = path; }

        public RESULT setVolume(float volume)
        {
            if (path == null) return RESULT.ERR_INVALID_HANDLE;
            StudioRegistry.Mixer(path).Volume = volume;
            return RESULT.OK;
        }
    }

    public struct EventDescription
    {
        readonly string path;

        public RESULT getPath(out string path) { path = this.path; return RESULT.OK; }
    }

    // No bank data is shipped, so every bank lists no events.
    public struct Bank
    {
        public RESULT getEventList(out EventDescription[] array) { array = new EventDescription[0]; return RESULT.OK; }
    }

    public struct StudioSystem
    {
        /// <summary>
        /// The path is ignored and OK is always returned, while FMOD gives an error for a bank that
        /// is not loaded.
        /// </summary>
        public RESULT getBank(string path, out Bank bank) { bank = new Bank(); return RESULT.OK; }
    }
}
