/*
 * Moves an order onto a locator table, meaning a table with a given number in the restaurant
 * section named by configuration within this terminal group, or back to the group's default table.
 * Both methods only stage the table change in the caller's edit session, and submitting it is left
 * to the caller.
 */
namespace CommandProcessorComponent.Services
{
    using System;
    using System.Linq;
    using Entities.Exceptions;
    using Brarovo.Front.Api;
    using Brarovo.Front.Api.Data.Organization.Sections;
    using Brarovo.Front.Api.Editors;
    using Brarovo.Front.Api.TordeNo.Common;

    public class LocatorService
    {
        /// <summary>
        /// Section name that locator tables must belong to, and it must not be blank.
        /// </summary>
        private readonly string locatorDepartmentName;
        private readonly IOperationService operationService;

        public LocatorService(
            IOperationService operationService,
            string locatorDepartmentName)
        {
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            if (string.IsNullOrWhiteSpace(locatorDepartmentName))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(locatorDepartmentName));
            }

            this.locatorDepartmentName = locatorDepartmentName;
        }

        public void DeleteLocator(IEditSession editSession, Guid orderId)
        {
            var order = this.operationService.GetOrderById(orderId);

            var group = this.operationService.GetHostTerminalsGroup();
            // With no default table in the group the locator cannot be removed, so this throws
            // instead of leaving the order without a table.
            if (group.DefaultTable != null)
            {
                // Replaces the order's tables with the default table alone.
                editSession.ChangeOrderTables(order, new[] { group.DefaultTable });
            }
            else
            {
                throw new BusinessValidationException($"Could not find default table in terminal group {group.Name}");
            }
        }

        public void AddLocator(IEditSession editSession, int locatorNum, Guid orderId)
        {
            var order = this.operationService.GetOrderById(orderId);
            // Reads only the first table, so the order is expected to have at least one.
            var currentTable = order.Tables[0];
            // Rejects a request for the locator the order already has, such as asking for table 5
            // in the locator section while already on it.
            if (currentTable.RestaurantSection.Name == this.locatorDepartmentName && currentTable.Number == locatorNum)
            {
                throw new BusinessValidationException("Tables was bind to this order previously");
            }

            var group = this.operationService.GetHostTerminalsGroup();
            // A table matches only if its section has the locator name, its number is locatorNum,
            // and its section belongs to this terminal's group. Tables without a section never
            // match.
            var locatorTable = this.operationService.GetTables().FirstOrDefault(
                x => x.RestaurantSection?.Name == this.locatorDepartmentName
                     && x.Number == locatorNum && x.RestaurantSection?.TerminalsGroup.Id == group.Id);

            if (locatorTable == null)
            {
                throw new CalvaraConfigurationException($"Could not find tables with number {locatorNum}");
            }

            // The order's tables are replaced by the single locator table.
            editSession.ChangeOrderTables(order, new[] { locatorTable });
        }
    }
}
