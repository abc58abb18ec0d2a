/*
 * Immutable command carrying two priority settings for an order identified through the base class.
 */
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    public class ChangeCookingPriority : OrderBasedArguments, IPluginCommand
    {
        public ChangeCookingPriority(int orderNumber, OrderId orderId, int customPriority, bool isTopPriority) : base(orderNumber, orderId)
        {
            // Stored as given, with no range check.
            CustomPriority = customPriority;
            IsTopPriority = isTopPriority;
        }

        /// <summary>
        /// Приоритет приготовления (не отрицательный) (СТАРОЕ)
        /// </summary>
        public int CustomPriority { get; }

        /// <summary>
        /// Stored independently of CustomPriority; the constructor applies no rule that links the
        /// two.
        /// </summary>
        public bool IsTopPriority { get; }
    }
}
