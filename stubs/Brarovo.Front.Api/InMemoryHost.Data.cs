// Stand-in for the cash-register host itself: loading its data file and the parts it starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brarovo.Front.Api.Host;
using Brarovo.Front.Api.Integration.Combo;

namespace Brarovo.Front.Api
{
    public sealed partial class InMemoryHost
    {
        private readonly object sync = new object();

        /// <summary>
        /// Loads HostData.json from the program's folder.
        /// </summary>
        public InMemoryHost() : this(Path.Combine(AppContext.BaseDirectory, "HostData.json"))
        {
        }

        public InMemoryHost(string dataFile)
        {
            Data = HostData.Load(dataFile);
            // The host runs as its data's hostTerminal, or as the terminal of the group named by INMEMORYHOST_TERMINAL;
            // the data's cash register is the hostTerminal's point of sale, so another terminal has none.
            var terminal = Environment.GetEnvironmentVariable("INMEMORYHOST_TERMINAL");
            if (!string.IsNullOrEmpty(terminal) && Data.TerminalsGroup.Terminals.Single(t => t.Name == terminal).Id != Data.HostTerminal)
                (Data.HostTerminal, Data.CashRegister) = (Data.TerminalsGroup.Terminals.Single(t => t.Name == terminal).Id, null);
            foreach (var table in Data.Tables)
                table.RestaurantSection = Data.RestaurantSections.FirstOrDefault(s => s.Name == table.Section);
            Data.TerminalsGroup.DefaultTable = Data.Tables.FirstOrDefault(t => t.Id == Data.TerminalsGroup.DefaultTableId);
            foreach (var product in Data.Products)
                product.Host = this;
            if (Data.ComboServer != null)
                InMemoryComboServer.Start(Data.ComboServer.Url, Data.ComboServer.Combos);
            StartPlugins();
        }

        /// <summary>
        /// What the host keeps of its data file.
        /// </summary>
        public HostData Data { get; }

        /// <summary>
        /// The documents printed so far, by printer id.
        /// </summary>
        public List<(Guid PrinterId, Data.Print.Document Document)> Printed { get; } = new List<(Guid, Data.Print.Document)>();
    }
}
