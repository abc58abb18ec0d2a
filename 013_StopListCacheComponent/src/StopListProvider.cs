/*
 * Builds the stop list of products and sizes for the cache component: it asks the operation
 * service for stopped products with their remaining amounts, maps them into DTOs through the map
 * service, logs the result and returns it.
 */
using System;
using System.Collections.Generic;
using InterComponentContracts.Dto.Order;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api;

namespace StopListCacheComponent
{
    public class StopListProvider
    {
        private readonly ILogger logger;
        private readonly StopListMapService stopListMapService;
        private readonly IOperationService operationService;

        /// <summary>
        /// Every dependency is required; a null argument fails construction with
        /// ArgumentNullException.
        /// </summary>
        public StopListProvider(
            ILogger logger,
            IOperationService operationService,
            StopListMapService stopListMapService)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.stopListMapService = stopListMapService ?? throw new ArgumentNullException(nameof(stopListMapService));
        }

        public List<StoppedProductAndSizeDto> GetStopList()
        {
            var stopList = operationService.GetStopListProductsRemainingAmounts();
            var value = stopListMapService.Create(stopList);
            // The @ prefix makes NLog capture the list as structured data rather than only its
            // ToString text.
            logger.Info("Actual stop list: {@StopListData}", value);
            return value;
        }
    }
}
