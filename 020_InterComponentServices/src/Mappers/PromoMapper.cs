/*
 * Turns the external promo response for an order into loyalty data. The balance fields are copied
 * once, then each promo becomes an order promo whose products are looked up through the operation
 * service to get their number and size name. Unparseable product or size ids are logged and mapped
 * to empty strings instead of stopping the mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InterComponentContracts.Dto.Promo.InternalDto;
using InterComponentServices.Interfaces;
using Integration.AdvPlugin.Common;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;

namespace InterComponentServices.Mappers
{
    public class PromoMapper : IPromoMapper
    {
        private readonly ILogger log;
        private readonly IOperationService operationService;

        public PromoMapper(IOperationService operationService, ILogger log)
        {
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public OrderLoyaltyDataDto MapToDto(PromosExternalDto promoExternal)
        {
            // Money values in the DTOs are kept in hundredths; MinSum uses this factor, and the
            // product price uses the same literal 100.
            const int oneRub = 100;

            var result = new OrderLoyaltyDataDto()
            {
                LoyaltyPointsBalance = promoExternal.LoyaltyPointsBalance,
                CanBurnLoyaltyPoints = promoExternal.CanBurnLoyaltyPoints ?? false,
                LoyaltyPointsUsed = promoExternal.LoyaltyPointsUsed,
                LoyaltyPointsDescription = promoExternal.LoyaltyPointsDescription
            };

            foreach (var promo in promoExternal.Data)
            {
                var orderPromo = new OrderPromoDto
                {
                    QrCode = promo.Qr,
                    IsLoyalty = promo.Earn,
                    Name = promo.Promotion?.Languages?.Language?.Name,
                    ShortDescription = promo.Promotion?.Languages?.Language?.ShortDescription,
                    LongDescription = promo.Promotion?.Languages?.Language?.LongDescription,
                    PromoItemsGuids = promo.OrderItems.ToList(),
                    PromoGroups = promo.Products.Select(
                        p => new PromoGroupDto
                        {
                            PromoProducts = new List<PromoProductDto>
                            {
                                GetPromoProductDto(p, promo.Qr)
                            },
                        }).ToList(),
                    PromoCondition = new PromoConditionDto
                    {
                        MinSum = (int)(promo.Promotion?.Conditions?.SaleAmount?.Minimum * oneRub ?? 0)
                    }
                };
                result.OrderPromos.Add(orderPromo);
            }

            return result;
        }

        private PromoProductDto GetPromoProductDto(Product product, string promoQr)
        {
            if (string.IsNullOrEmpty(product.ProductId))
            {
                log.Error("Empty productId. Qr: {0}", promoQr);
            }

            // A failed parse leaves productGuid as Guid.Empty, which later turns Number into an
            // empty string; an empty id logs both errors.
            if (!Guid.TryParse(product.ProductId, out var productGuid))
            {
                log.Error("Can't parse promo product guid: {0}. Qr: {1}", product.ProductId, promoQr);
            }

            Guid productSizeGuid = new Guid();
            // The size id is optional: an empty one is neither parsed nor logged. That case and a
            // failed parse both leave Guid.Empty, giving an empty size name.
            if (!string.IsNullOrEmpty(product.SizeId) && !Guid.TryParse(product.SizeId, out productSizeGuid))
            {
                log.Error("Can't parse promo product size guid: {0}. Qr: {1}", product.SizeId, promoQr);
            }

            return new PromoProductDto
            {
                Number = productGuid != Guid.Empty ? operationService.GetProductById(productGuid).Number : string.Empty,
                Price = product.Price * 100,
                PromoSize = new PromoSizeDto
                {
                    Current = productSizeGuid != Guid.Empty
                        ? operationService.GetProductSizeById(productSizeGuid).Name
                        : string.Empty
                }
            };
        }
    }
}
