// Stand-in for Unity Gaming Services (Unity.Services.Core, Unity.Services.Core.Environments, Unity.Services.Analytics): no network; analytics events are kept in memory.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    /// <summary>
    /// InitializeAsync returns an already completed task after setting Initialized and copying the
    /// environment name that SetEnvironmentName put on the options. The analytics lists are static
    /// and the flushed list is never emptied, so events stay visible to later callers.
    /// </summary>
    public class InitializationOptions
    {
        public string EnvironmentName { get; internal set; }
    }

    public static class UnityServices
    {
        public static bool Initialized { get; private set; }
        public static string EnvironmentName { get; private set; }

        public static Task InitializeAsync(InitializationOptions options = null)
        {
            Initialized = true;
            EnvironmentName = options?.EnvironmentName;
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Core.Environments
{
    public static class EnvironmentsOptionsExtensions
    {
        public static Unity.Services.Core.InitializationOptions SetEnvironmentName(this Unity.Services.Core.InitializationOptions options, string environmentName)
        {
            options.EnvironmentName = environmentName;
            return options;
        }
    }
}

namespace Unity.Services.Analytics
{
    public interface IAnalyticsService
    {
        void CustomData(string eventName, IDictionary<string, object> eventParams);
        void Flush();
        void StartDataCollection();
        void StopDataCollection();
    }

    public sealed class RecordedAnalyticsEvent
    {
        public string Name { get; }
        public IReadOnlyDictionary<string, object> Parameters { get; }

        internal RecordedAnalyticsEvent(string name, IDictionary<string, object> parameters)
        {
            Name = name;
            Parameters = new Dictionary<string, object>(parameters ?? new Dictionary<string, object>());
        }
    }

    // Events are recorded only while collection is started (the player's consent); Flush moves them to the flushed list.
    public static class AnalyticsService
    {
        static readonly List<RecordedAnalyticsEvent> recorded = new List<RecordedAnalyticsEvent>();
        static readonly List<RecordedAnalyticsEvent> flushed = new List<RecordedAnalyticsEvent>();

        public static IAnalyticsService Instance { get; } = new Service();
        public static bool IsCollecting { get; private set; }

        sealed class Service : IAnalyticsService
        {
            public void CustomData(string eventName, IDictionary<string, object> eventParams)
            {
                if (IsCollecting) recorded.Add(new RecordedAnalyticsEvent(eventName, eventParams));
            }

            public void Flush()
            {
                flushed.AddRange(recorded);
                recorded.Clear();
            }

            public void StartDataCollection() => IsCollecting = true;

            // Stopping drops what was not sent yet.
            public void StopDataCollection()
            {
                IsCollecting = false;
                recorded.Clear();
            }
        }
    }
}
