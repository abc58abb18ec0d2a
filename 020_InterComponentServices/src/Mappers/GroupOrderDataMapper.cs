/*
 * Looks up a group order by id through the operation service and copies its id, external number
 * and order number into a DTO. A missing order is not an error here: it is logged as a warning and
 * the method returns null, so callers must check the result.
 */
using System;
using InterComponentContracts.Dto.Order;
using InterComponentServices.Interfaces;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Organization;

namespace InterComponentServices.Mappers
{
    public class GroupOrderDataMapper : IGroupOrderDataMapper
    {
        private readonly IOperationService operationService;
        private readonly ILogger logger;

        public GroupOrderDataMapper(IOperationService operationService, ILogger logger)
        {
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public GroupOrderDto MapToDto(Guid groupOrderId)
        {
            var groupOrder = operationService.TryGetOrderById(groupOrderId);

            if (groupOrder == null)
            {
                // The warning carries no id, so the log alone does not show which order was
                // missing.
                logger.Warn($"Group order could not be found.");

                return null;
            }
         
            return new GroupOrderDto
            {
                OrderId = groupOrder.Id,
                ExternalNumber = groupOrder.ExternalNumber,
                OrderNumber = groupOrder.Number
            };
        }
    }
}
