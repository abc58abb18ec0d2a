// Stand-in for the host's KDS balancer plugin: kitchens, their queues and kitchen display terminals,
// switched on and off through the operations it publishes (JSON in, JSON out; a kitchen id comes as a JSON string);
// the kitchen orders the host sends it are shown on the bump screens of its enabled terminals.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Brarovo.Front.Api.RemoteControl.Server;

namespace Brarovo.Front.Api.Host.Plugins
{
    public sealed class KdsBalancerPlugin
    {
        public const string Name = "Brarovo.Front.Api.KDSBalancerPlugin";

        private readonly State state;
        private readonly object sync = new object();

        public KdsBalancerPlugin(InMemoryHost host, State state)
        {
            this.state = state ?? new State();
            host.PublishOperation<string, string>(Name, "GetTerminals", _ => Locked(() => Json(new
            {
                Error = false,
                Data = this.state.Kitchens.SelectMany(k => k.Terminals).Select(t => new { t.Enabled, t.Code, t.Name })
            })));
            host.PublishOperation<string, string>(Name, "GetKitchenAndQueueStatuses", request => Locked(() =>
            {
                var kitchens = this.state.Kitchens.Where(k => request == null || k.Id == JsonSerializer.Deserialize<Guid>(request)).ToList();
                return kitchens.Count == 0 ? Error($"No kitchen {request}.") : Json(new { Error = false, Kitchens = kitchens.Select(k => new { k.Id, k.Name, k.IsActive, k.Queues }) });
            }));
            host.PublishOperation<string, string>(Name, "GetKitchenTerminals", request => Locked(() =>
            {
                var kitchen = FindKitchen(JsonSerializer.Deserialize<Guid>(request));
                return kitchen == null ? Error($"No kitchen {request}.") : Json(new { Error = false, Terminals = kitchen.Terminals.Select(t => new { t.Id, t.Name, t.Code, t.IsDefault, t.TerminalMode, t.QueueCodes }) });
            }));
            host.PublishOperation<string, string>(Name, "SwitchKitchenGroupAndTerminals", request => Locked(() =>
            {
                var switchRequest = JsonSerializer.Deserialize<SwitchRequest>(request);
                var kitchen = FindKitchen(switchRequest.KitchenGroupId);
                if (kitchen == null) return Error($"No kitchen {switchRequest.KitchenGroupId}.");
                kitchen.IsActive = switchRequest.KitchenGroupIsActive;
                var switched = kitchen.Terminals.Where(t => switchRequest.TerminalIds.Contains(t.Id)).ToList();
                switched.ForEach(t => t.Enabled = switchRequest.KitchenGroupIsActive);
                return Json(new { Error = false, KitchenGroupId = kitchen.Id, KitchenGroupIsActive = kitchen.IsActive, Terminals = switched.Select(t => new { t.Id, t.Code, IsActive = t.Enabled }) });
            }));
            host.PublishOperation<string, string>(Name, "SetBatchTerminalStatus", request => Locked(() =>
            {
                var batch = JsonSerializer.Deserialize<BatchRequest>(request);
                var terminals = this.state.Kitchens.SelectMany(k => k.Terminals).ToList();
                var unknown = batch.EnableTerminals.Concat(batch.DisableTerminals).Where(code => terminals.All(t => t.Code != code)).ToList();
                if (unknown.Count > 0)
                    return Json(new { Status = "Fail", Error = new { Description = "Unknown terminals: " + string.Join(", ", unknown) } });
                terminals.ForEach(t => t.Enabled = batch.EnableTerminals.Contains(t.Code) || (t.Enabled && !batch.DisableTerminals.Contains(t.Code)));
                return Json(new { Status = "Success" });
            }));
        }

        /// <summary>
        /// The kitchen shows an order sent to it on the bump screen of each enabled terminal.
        /// </summary>
        public void ShowOrder(string order) => Locked(() =>
        {
            foreach (var terminal in state.Kitchens.SelectMany(k => k.Terminals).Where(t => t.Enabled))
                RemoteController.ShowOrder(terminal.Code, order);
            return order;
        });

        private Kitchen FindKitchen(Guid id) => state.Kitchens.FirstOrDefault(k => k.Id == id);

        private string Locked(Func<string> operation)
        {
            lock (sync) return operation();
        }

        private static string Json(object value) => JsonSerializer.Serialize(value);

        private static string Error(string message) => Json(new { Error = true, Message = message });

        public sealed class State
        {
            public List<Kitchen> Kitchens { get; set; } = new List<Kitchen>();
        }

        public sealed class Kitchen
        {
            public Guid Id { get; set; }

            public string Name { get; set; }

            public bool IsActive { get; set; }

            public List<Queue> Queues { get; set; } = new List<Queue>();

            public List<KitchenTerminal> Terminals { get; set; } = new List<KitchenTerminal>();
        }

        public sealed class Queue
        {
            public Guid Id { get; set; }

            public int Code { get; set; }

            public string Name { get; set; }

            public bool IsActive { get; set; }

            public string TypeName { get; set; }
        }

        public sealed class KitchenTerminal
        {
            public Guid Id { get; set; }

            public string Name { get; set; }

            public string Code { get; set; }

            public bool IsDefault { get; set; }

            public string TerminalMode { get; set; }

            public int[] QueueCodes { get; set; } = Array.Empty<int>();

            public bool Enabled { get; set; }
        }

        private sealed class SwitchRequest
        {
            public Guid KitchenGroupId { get; set; }

            public bool KitchenGroupIsActive { get; set; }

            public Guid[] TerminalIds { get; set; } = Array.Empty<Guid>();
        }

        private sealed class BatchRequest
        {
            public string[] EnableTerminals { get; set; } = Array.Empty<string>();

            public string[] DisableTerminals { get; set; } = Array.Empty<string>();

            public bool IsRebalanceRequired { get; set; }
        }
    }
}
