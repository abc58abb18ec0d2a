using System;
using Entities.Enums;

namespace InterComponentContracts.Dto.Kitchen
{
    /// <summary>
    /// A kitchen monitor of a kitchen group.
    /// </summary>
    public class KitchenTerminalDto
    {
        public Guid Id { get; set; }

        public bool IsActive { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public KitchenMonitorsType TerminalMode { get; set; }
    }
}
