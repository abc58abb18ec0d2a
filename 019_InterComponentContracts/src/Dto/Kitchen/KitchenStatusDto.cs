using System;

namespace InterComponentContracts.Dto.Kitchen
{
    /// <summary>
    /// A kitchen group and whether it is switched on, as the KDS balancer reports it.
    /// </summary>
    public class KitchenStatusDto
    {
        public Guid Id { get; set; }

        public bool IsActive { get; set; }
    }
}
