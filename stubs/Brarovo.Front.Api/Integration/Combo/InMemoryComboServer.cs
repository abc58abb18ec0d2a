// Stand-in for the combo server (a server that can't be had): in memory, started by the host stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Integration.Combo.Common;
using Brarovo.Front.Api.Integration.Combo.Rest.ComboCheckAndPrice;

namespace Brarovo.Front.Api.Integration.Combo
{
    /// <summary>
    /// Stand-in for the combo server: keeps the combo specifications of the host's data file and
    /// prices one combo as the sum of its chosen products (their modifiers are charged on their
    /// items), after checking them against the combo.
    /// </summary>
    public sealed class InMemoryComboServer
    {
        private static readonly Dictionary<string, InMemoryComboServer> Servers = new Dictionary<string, InMemoryComboServer>();

        private InMemoryComboServer(IReadOnlyList<ComboSpecification> combos)
        {
            Combos = combos;
        }

        public IReadOnlyList<ComboSpecification> Combos { get; }

        /// <summary>
        /// Starts (or replaces) the server at the URL.
        /// </summary>
        public static InMemoryComboServer Start(string url, IReadOnlyList<ComboSpecification> combos)
        {
            var server = new InMemoryComboServer(combos);
            lock (Servers) Servers[url.TrimEnd('/')] = server;
            return server;
        }

        public static InMemoryComboServer At(string url)
        {
            lock (Servers) return Servers.TryGetValue(url.TrimEnd('/'), out var server) ? server : null;
        }

        public decimal CheckAndPrice(Guid sourceActionId, string comboSize, List<ComboGroupInfo> groups)
        {
            var combo = Combos.FirstOrDefault(c => c.SourceActionId == sourceActionId)
                        ?? throw new ExternalOperationFailedException($"No combo with source action {sourceActionId}.");
            if (!combo.ComboSizes.Contains(comboSize))
                throw new ExternalOperationFailedException($"Combo {combo.Code} has no size {comboSize}.");

            decimal price = 0;
            foreach (var group in groups)
            {
                var comboGroup = combo.Groups.FirstOrDefault(g => g.Id == group.GroupId)
                                 ?? throw new ExternalOperationFailedException($"Combo {combo.Code} has no group {group.GroupId}.");
                foreach (var item in group.Items)
                {
                    if (item.ItemType == 0 && comboGroup.Products.All(p => p.Code != item.ProductCode))
                        throw new ExternalOperationFailedException($"Product {item.ProductCode} is not offered in group {comboGroup.Name}.");
                    if (item.ItemType == 0)
                        price += item.SumAfterAllDiscounts;
                }
            }

            return price;
        }
    }
}
