/*
 * Turns a stop list keyed by product and size into StoppedProductAndSizeDto entries.
 * ProductMapService supplies the full product DTO, and the stopped size name is added, which is
 * null when the key has no size.
 */
using InterComponentContracts.Dto.Order;
using NLog;
using Brarovo.Front.Api.Data.Assortment;
using System;
using System.Collections.Generic;
using NLogger = NLog.ILogger;

namespace InterComponentServices;

public class StopListMapService
{
    private readonly ProductMapService productMapService;
    private readonly NLogger log;

    public StopListMapService(ProductMapService productMapService, NLogger log)
    {
        this.productMapService = productMapService ?? throw new ArgumentNullException(nameof(productMapService));
        this.log = log ?? throw new ArgumentNullException(nameof(log));
    }

    public List<StoppedProductAndSizeDto> Create(
        Dictionary<ProductAndSize, (decimal balance, DateTime? time)> stopList)
    {
        // Capacity is set to the input count, but the result can be shorter. An entry whose
        // mapping throws is logged with its product name and number and then skipped, so one bad
        // product does not stop the rest of the list.
        var stopListDto = new List<StoppedProductAndSizeDto>(stopList.Count);
        foreach (var keyValue in stopList)
        {
            try
            {
                var valueDto = new StoppedProductAndSizeDto
                {
                    Product = this.productMapService.Create(keyValue.Key.Product),
                    StopedProductSizeName = keyValue.Key.ProductSize?.Name
                };

                stopListDto.Add(valueDto);
            }
            catch (Exception ex)
            {
                this.log.Error("An error occurred while creating the DTO product: '{0}' with code: '{1}'", keyValue.Key.Product.Name, keyValue.Key.Product.Number);
                this.log.Error(ex);
            }
        }

        return stopListDto;
    }
}
