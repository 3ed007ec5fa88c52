using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    // The game's own components run through the engine stand-in's lifecycle and simulated time.
    public class LifecycleTests
    {
        class Registered : ReferenceSingleton<Registered> { }

        public LifecycleTests() => EngineHost.Reset();

        [Fact]
        public void ReferenceSingletonRegistersTheFirstObjectInAwake()
        {
            Registered first = new GameObject("First").AddComponent<Registered>();
            new GameObject("Second").AddComponent<Registered>();
            Assert.Same(first, ReferenceSingleton<Registered>.Instance);
            Assert.Equal("First", ReferenceSingleton<Registered>.Name);
        }

        [Fact]
        public void DelayedCallbacksFireAfterTheirSimulatedDelays()
        {
            List<string> fired = new List<string>();
            DelayedCallbackInvoker invoker = new GameObject("Invoker").AddComponent<DelayedCallbackInvoker>();
            invoker.DelayAtStart = 1f;
            invoker.DelayBetweenCallbacks = 0.5f;
            invoker.callbacks = new List<UnityEvent> { new UnityEvent(), new UnityEvent() };
            invoker.callbacks[0].AddListener(() => fired.Add("a"));
            invoker.callbacks[1].AddListener(() => fired.Add("b"));

            invoker.RunReverse();
            EngineHost.RunSeconds(0.9f);
            Assert.Empty(fired);
            EngineHost.RunSeconds(0.2f);
            Assert.Equal(new[] { "b" }, fired);
            EngineHost.RunSeconds(0.5f);
            Assert.Equal(new[] { "b", "a" }, fired);
        }
    }
}
