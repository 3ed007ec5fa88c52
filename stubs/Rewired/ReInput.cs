// Stand-in for Rewired's input core (ReInput, Player, actions): one player whose actions are driven by the keys bound in its keyboard maps and by the stand-in-only ReInput.Press, frame by frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public enum InputActionType { Axis, Button }
    public enum UpdateLoopType { Update }

    public sealed class InputAction
    {
        public int id { get; }
        public string name { get; }
        /// <summary>
        /// Rewired sets an action's descriptive name apart from its name in the editor; this stub
        /// always gives the action's name.
        /// </summary>
        public string descriptiveName => name;
        public InputActionType type { get; }
        public string positiveDescriptiveName { get; }
        public string negativeDescriptiveName { get; }

        internal InputAction(int id, string name, string positive = null, string negative = null)
        {
            this.id = id;
            this.name = name;
            type = positive != null ? InputActionType.Axis : InputActionType.Button;
            positiveDescriptiveName = positive;
            negativeDescriptiveName = negative;
        }
    }

    /// <summary>
    /// The args are empty in this stub, where Rewired's carry the controller's id, name and type;
    /// no event here raises them anyway.
    /// </summary>
    public sealed class ControllerStatusChangedEventArgs : EventArgs
    {
    }

    // Keeps the keyboard bindings in PlayerPrefs (element map id and key); Load puts back the saved ones, else the defaults.
    // The bindings are loaded when the maps are first used after the start.
    public sealed class UserDataStore
    {
        const string PrefsKey = "RewiredKeyboardBindings";

        static IEnumerable<ActionElementMap> Bindings() => ReInput.players.GetPlayer(0).controllers.maps.Keyboard.SelectMany(m => m.GetElementMaps());

        public void Save() => PlayerPrefs.SetString(PrefsKey, string.Join(",", Bindings().Select(e => e.id + ":" + (int)e.keyCode)));

        public void Load()
        {
            var saved = PlayerPrefs.GetString(PrefsKey).Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split(':')).ToDictionary(pair => int.Parse(pair[0]), pair => (KeyCode)int.Parse(pair[1]));
            foreach (var e in Bindings()) e.keyCode = saved.TryGetValue(e.id, out var key) ? key : e.defaultKeyCode;
        }
    }

    public static class ReInput
    {
        static readonly Player player0 = new Player(0, "Player0");

        public static PlayerHelper players { get; } = new PlayerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();
        public static UserDataStore userDataStore { get; } = new UserDataStore();

        // No joystick is ever connected or removed here.
        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        // Stand-in only. The action's button goes down on the next frame, is held during it and comes up the frame after,
        // from the keyboard. An axis action takes +1; "Name-" or its negative descriptive name (e.g. "MoveDown") gives -1.
        public static void Press(string actionName)
        {
            var (action, value) = InputState.Resolve(actionName);
            InputState.Press(action.id, value);
        }

        public sealed class PlayerHelper
        {
            readonly IList<Player> all = new List<Player> { player0 }.AsReadOnly();

            public IList<Player> Players => all;
            public Player GetPlayer(int playerId) => playerId == 0 ? player0 : null;
        }

        public sealed class MappingHelper
        {
            public InputAction GetAction(int actionId) => actionId >= 0 && actionId < InputState.Actions.Count ? InputState.Actions[actionId] : null;
        }
    }

    // Per-action state by frame number: held from `start` (inclusive) to `end` (exclusive); up on frame `end`.
    internal static class InputState
    {
        /// <summary>
        /// Button repeat here counts fixed frames: true on the down frame, then after 15 held
        /// frames and every 5 frames after that (15, 20, 25). Rewired times repeat in seconds from
        /// the action's input behavior.
        /// </summary>
        internal const int RepeatDelayFrames = 15, RepeatIntervalFrames = 5;

        internal static readonly List<InputAction> Actions = BuildActions();
        static readonly int[] start, end;
        static readonly float[] value;
        static int lastTickFrame = -1;
        internal static Controller LastActive;
        internal static bool BindingsLoaded;
        internal static int KeyTakenFrame = -1;

        static InputState()
        {
            start = new int[Actions.Count];
            end = new int[Actions.Count];
            value = new float[Actions.Count];
            for (int i = 0; i < Actions.Count; i++) start[i] = end[i] = int.MinValue;
            EngineHost.Tick += OnTick;
            EngineHost.PendingSources.Add(PressPending);
        }

        // Keeps the frame loop going until a pressed (or released) button's up frame has run.
        static bool PressPending()
        {
            for (int i = 0; i < Actions.Count; i++) if (end[i] != int.MaxValue && end[i] >= Frame) return true;
            return false;
        }

        static List<InputAction> BuildActions()
        {
            var list = new List<InputAction>();
            foreach (var field in typeof(RewiredConsts.Action).GetFields())
            {
                int id = (int)field.GetRawConstantValue();
                while (list.Count <= id) list.Add(null);
                list[id] = field.Name == nameof(RewiredConsts.Action.UIHorizontalAxis) ? new InputAction(id, field.Name, "MoveRight", "MoveLeft")
                    : field.Name == nameof(RewiredConsts.Action.UIVerticalAxis) ? new InputAction(id, field.Name, "MoveUp", "MoveDown")
                    : new InputAction(id, field.Name);
            }
            return list;
        }

        internal static (InputAction, float) Resolve(string name)
        {
            foreach (var a in Actions)
            {
                if (a.name == name || a.name + "+" == name || a.positiveDescriptiveName == name) return (a, 1f);
                if (a.name + "-" == name || a.negativeDescriptiveName == name) return (a, -1f);
            }
            throw new ArgumentException("No Rewired action named " + name);
        }

        static int Frame => Time.frameCount;

        // Between frames the next frame has the current frame number; after this frame's Tick it is the one after.
        static int NextFrame => lastTickFrame == Frame ? Frame + 1 : Frame;

        // Reset restarts the frame count, so no press of the run before may stay pending.
        internal static void ResetState()
        {
            for (int i = 0; i < Actions.Count; i++) start[i] = end[i] = int.MinValue;
            lastTickFrame = -1;
            LastActive = null;
            BindingsLoaded = false;
        }

        internal static void Press(int id, float v)
        {
            start[id] = NextFrame;
            end[id] = start[id] + 1;
            value[id] = v;
            LastActive = ReInput.players.Players[0].controllers.Keyboard;
        }

        static bool Valid(int id) => id >= 0 && id < Actions.Count;
        internal static bool Held(int id) => Valid(id) && start[id] <= Frame && Frame < end[id];
        internal static bool Down(int id) => Valid(id) && start[id] == Frame;
        internal static bool Up(int id) => Valid(id) && end[id] == Frame;
        /// <summary>
        /// An axis jumps straight to its pressed value (+1 or -1) while held and to 0 otherwise.
        /// Rewired can ease keyboard axes in and out by the input behavior's gravity and
        /// sensitivity.
        /// </summary>
        internal static float Axis(int id) => Held(id) ? value[id] : 0f;
        internal static bool Active(int id) => Held(id) || Up(id);

        internal static bool Repeating(int id)
        {
            if (!Held(id)) return false;
            int n = Frame - start[id];
            return n == 0 || (n >= RepeatDelayFrames && (n - RepeatDelayFrames) % RepeatIntervalFrames == 0);
        }

        static void OnTick()
        {
            lastTickFrame = Frame;
            var player = ReInput.players.Players[0];
            if (player.controllers.Mouse.GetAnyButton()) LastActive = player.controllers.Mouse;
            // A key going down presses the actions bound to it in the enabled keyboard maps (unless the control mapper
            // took it this frame as a new binding).
            foreach (var map in player.controllers.maps.Keyboard)
                if (map.enabled && KeyTakenFrame != Frame)
                    foreach (var e in map.GetElementMaps())
                        if (e.enabled && e.keyCode != KeyCode.None && Input.GetKeyDown(e.keyCode)) Press(e.actionId, e.axisContribution == Pole.Negative ? -1f : 1f);
            player.RaiseInputEvents();
        }
    }

    public sealed class Player
    {
        readonly List<Action<InputActionEventData>> inputDelegates = new List<Action<InputActionEventData>>();

        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper();
        }

        public bool GetButtonDown(int actionId) => InputState.Down(actionId);
        public bool GetButtonUp(int actionId) => InputState.Up(actionId);
        public bool GetButtonRepeating(int actionId) => InputState.Repeating(actionId);
        public float GetAxis(int actionId) => InputState.Axis(actionId);

        public bool GetAnyButtonUp()
        {
            for (int i = 0; i < InputState.Actions.Count; i++) if (InputState.Up(i)) return true;
            return false;
        }

        // The delegate hears every action each frame (after Update) until it is removed.
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop)
        {
            if (updateLoop == UpdateLoopType.Update) inputDelegates.Add(callback);
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback) => inputDelegates.Remove(callback);

        internal void RaiseInputEvents()
        {
            foreach (var callback in inputDelegates.ToArray())
                for (int i = 0; i < InputState.Actions.Count; i++)
                {
                    if (callback.Target is UnityEngine.Object o && o == null) break;
                    try { callback(new InputActionEventData(this, i)); }
                    catch (Exception ex) { Debug.LogException(ex); }
                }
        }

        public sealed class ControllerHelper
        {
            /// <summary>
            /// Nothing ever adds to this list, so joystickCount stays 0 and Joysticks stays empty
            /// whatever is plugged in, unlike Rewired.
            /// </summary>
            readonly List<Joystick> joysticks = new List<Joystick>();

            public Keyboard Keyboard { get; } = new Keyboard();
            public Mouse Mouse { get; } = new Mouse();
            public IList<Joystick> Joysticks => joysticks.AsReadOnly();
            public int joystickCount => joysticks.Count;
            public MapHelper maps { get; } = new MapHelper();

            /// <summary>
            /// Only Press (the keyboard) and a mouse button set this, so it is the keyboard, the
            /// mouse or null. Rewired can also report a joystick here.
            /// </summary>
            public Controller GetLastActiveController() => InputState.LastActive;

            public sealed class MapHelper
            {
                readonly List<ControllerMap> maps = ControllerMap.DefaultKeyboardMaps();

                List<ControllerMap> all
                {
                    get
                    {
                        if (!InputState.BindingsLoaded)
                        {
                            InputState.BindingsLoaded = true;
                            ReInput.userDataStore.Load();
                        }
                        return maps;
                    }
                }

                internal IEnumerable<ControllerMap> Keyboard => all.Where(m => m.controllerType == ControllerType.Keyboard);
                internal ActionElementMap FindKeyboardElementMap(int id) => Keyboard.Select(m => m.GetElementMap(id)).FirstOrDefault(e => e != null);

                public ControllerMap GetMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId) =>
                    all.Find(m => m.controllerType == controllerType && m.controllerId == controllerId && m.categoryId == categoryId && m.layoutId == layoutId);

                public IList<ControllerMap> GetMaps(ControllerType controllerType, int controllerId) =>
                    all.FindAll(m => m.controllerType == controllerType && m.controllerId == controllerId);

                public IEnumerable<ControllerMap> GetAllMaps() => all.AsReadOnly();
            }
        }
    }

    public struct InputActionSourceData
    {
        public Controller controller { get; }

        internal InputActionSourceData(Controller controller) { this.controller = controller; }
    }

    // Presses come from the keyboard, so it is the input source of an action that is held or released this frame.
    public struct InputActionEventData
    {
        public Player player { get; }
        public int actionId { get; }

        internal InputActionEventData(Player player, int actionId)
        {
            this.player = player;
            this.actionId = actionId;
        }

        public bool GetButtonUp() => InputState.Up(actionId);
        public bool IsCurrentInputSource(ControllerType controllerType) => controllerType == ControllerType.Keyboard && InputState.Active(actionId);

        public IList<InputActionSourceData> GetCurrentInputSources() =>
            InputState.Active(actionId) ? new[] { new InputActionSourceData(player.controllers.Keyboard) } : new InputActionSourceData[0];
    }
}
