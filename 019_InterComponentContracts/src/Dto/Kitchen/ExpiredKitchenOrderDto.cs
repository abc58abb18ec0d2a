using System;

namespace InterComponentContracts.Dto.Kitchen
{
    /// <summary>
    /// A kitchen order shown longer than the configured time.
    /// </summary>
    public class ExpiredKitchenOrderDto
    {
        public Guid Id { get; set; }

        public DateTime DateShown { get; set; }

        public DateTime? DateBump { get; set; }

        /// <summary>
        /// Seconds the order was shown, as the kitchen reported it (0 when unknown).
        /// </summary>
        public int TimeShown { get; set; }

        public int OrderNumber { get; set; }

        public string ExternalNumber { get; set; }
    }
}
