// Stand-in for FMOD for Unity (FMODUnity): RuntimeManager hands out FMOD.Studio handles kept in memory; nothing plays.
using System;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    [Serializable]
    public struct EventReference : IEquatable<EventReference>
    {
        public string Path;
        public bool Equals(EventReference other) => (Path ?? "") == (other.Path ?? "");
        public override bool Equals(object obj) => obj is EventReference other && Equals(other);
        public override int GetHashCode() => (Path ?? "").GetHashCode();
        public override string ToString() => Path ?? "";
    }

    public static class RuntimeManager
    {
        public static StudioSystem StudioSystem => new StudioSystem();

        public static EventInstance CreateInstance(EventReference eventReference) => StudioRegistry.Create(eventReference.Path);
        public static EventInstance CreateInstance(string path) => StudioRegistry.Create(path);

        // A one-shot gives the caller no handle, so nothing of it is kept.
        public static void PlayOneShot(EventReference eventReference) { }
        public static void PlayOneShot(string path) { }

        public static Bus GetBus(string path) => new Bus(path);
        public static VCA GetVCA(string path) => new VCA(path);
        public static void LoadBank(string bankName) { }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;
        EventInstance instance;

        public void Play()
        {
            if (!instance.isValid()) instance = RuntimeManager.CreateInstance(EventReference);
            instance.start();
        }
    }
}

namespace FMODUnity.Examples
{
    // Only imported by src (nothing used); a type keeps the namespace.
    public static class ExamplesNamespace { }
}
