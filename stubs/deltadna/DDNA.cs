// Stand-in for the DeltaDNA analytics SDK that the game names as Ixtarex.DeltaDNA: no registry serves
// it. It keeps the members the game calls. A recorded event (its name, the parameters set since the
// last one, the time) is kept in memory and sent as JSON to the collect URL of the SDK's own setting
// DDNA_COLLECT_URL (the services stand-in's /ddna/collect, stubs/services); with none set it is only kept.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace Ixtarex.DeltaDNA
{
    /// <summary>
    /// The SDK's entry point: one instance, the last one made (a game derives its own).
    /// </summary>
    public class DDNA
    {
        readonly Dictionary<string, object> eventParams = new Dictionary<string, object>();
        readonly List<GameEvent> recorded = new List<GameEvent>();
        static readonly HttpClient http = new HttpClient();

        public static DDNA Instance { get; private set; }

        public DDNA()
        {
            Instance = this;
        }

        /// <summary>The player the events are recorded for; set by Init.</summary>
        public string UserId { get; private set; }

        public virtual void Init(string userId = null)
        {
            UserId = userId;
        }

        /// <summary>Sets a parameter that the next recorded event carries.</summary>
        public void SetEventParam(string name, object value)
        {
            eventParams[name] = value;
        }

        /// <summary>Records an event with the parameters set since the last one.</summary>
        public void RecordEvent(string eventName)
        {
            var gameEvent = new GameEvent(eventName).AddParams(eventParams);
            eventParams.Clear();
            RecordEvent(gameEvent);
        }

        public void RecordEvent(GameEvent gameEvent)
        {
            gameEvent.UserId = UserId;
            recorded.Add(gameEvent);
            Send(gameEvent);
        }

        /// <summary>Posts the event to the collect URL (DDNA_COLLECT_URL), when one is set.</summary>
        static void Send(GameEvent gameEvent)
        {
            string url = Environment.GetEnvironmentVariable("DDNA_COLLECT_URL");
            if (string.IsNullOrEmpty(url))
                return;
            var body = new Dictionary<string, object>
            {
                { "eventName", gameEvent.Name }, { "userID", gameEvent.UserId }, { "eventTimestamp", gameEvent.Time.ToString("o") }, { "eventParams", gameEvent.Parameters },
            };
            // Off the game's thread: a failed send leaves the event kept here only.
            _ = System.Threading.Tasks.Task.Run(() => http.PostAsync(url, new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json")));
        }
    }

    /// <summary>A named event with its parameters.</summary>
    public class GameEvent
    {
        public GameEvent(string name)
        {
            Name = name;
            Time = DateTime.UtcNow;
            Parameters = new Dictionary<string, object>();
        }

        public string Name { get; private set; }

        public DateTime Time { get; private set; }

        public string UserId { get; internal set; }

        public Dictionary<string, object> Parameters { get; private set; }

        public GameEvent AddParam(string name, object value)
        {
            Parameters[name] = value;
            return this;
        }

        /// <summary>Adds each of the parameters, as AddParam does.</summary>
        public GameEvent AddParams(IEnumerable<KeyValuePair<string, object>> parameters)
        {
            foreach (var param in parameters)
                AddParam(param.Key, param.Value);
            return this;
        }
    }
}
