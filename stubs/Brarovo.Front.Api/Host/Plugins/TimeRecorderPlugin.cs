// Stand-in for the host's TD10 time recorder plugin: a time clock that keeps its users (copied from
// the host), its punches and its date, driven by the commands of its "ExternalRequest" operation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Brarovo.Front.Api.Host.Plugins
{
    public sealed class TimeRecorderPlugin
    {
        public const string Name = "TD10Server";

        private readonly InMemoryHost host;
        private readonly object sync = new object();
        private readonly List<string> users = new List<string>();
        private readonly List<DateTime> punches = new List<DateTime>();

        public TimeRecorderPlugin(InMemoryHost host)
        {
            this.host = host;
            host.PublishOperation<string, string>(Name, "ExternalRequest", Handle);
        }

        /// <summary>
        /// The clock's date, as last set by "setdate".
        /// </summary>
        public DateTime? ClockDate { get; private set; }

        private string Handle(string json)
        {
            var request = JsonSerializer.Deserialize<Request>(json);
            string result = "ok", message;
            lock (sync)
            {
                switch (request.Command)
                {
                    case "setdate":
                        ClockDate = DateTime.Now;
                        message = $"Date set: {ClockDate:dd.MM.yyyy HH:mm:ss}";
                        break;
                    case "refreshusers":
                        users.Clear();
                        users.AddRange(host.GetUsers(false).Select(u => u.Code));
                        message = $"Users: {users.Count}";
                        break;
                    case "removeusers":
                        message = $"Users removed: {users.Count}";
                        users.Clear();
                        break;
                    case "readallpunches":
                        message = $"Punches: {punches.Count}";
                        break;
                    case "removeallpunches":
                        message = $"Punches removed: {punches.Count}";
                        punches.Clear();
                        break;
                    default:
                        result = "error";
                        message = $"Unknown command '{request.Command}'.";
                        break;
                }
            }

            return JsonSerializer.Serialize(new Response { Result = result, Message = message, TransactionId = request.TransactionId });
        }

        private sealed class Request
        {
            [JsonPropertyName("command")] public string Command { get; set; }

            [JsonPropertyName("trans_id")] public string TransactionId { get; set; }
        }

        private sealed class Response
        {
            [JsonPropertyName("result")] public string Result { get; set; }

            [JsonPropertyName("message")] public string Message { get; set; }

            [JsonPropertyName("trans_id")] public string TransactionId { get; set; }
        }
    }
}
