/*
 * Declares conversion of external promo data into an order loyalty data DTO.
 */
using InterComponentContracts.Dto.Promo.InternalDto;
using Integration.AdvPlugin.Common;

namespace InterComponentServices.Interfaces
{
    public interface IPromoMapper
    {
        OrderLoyaltyDataDto MapToDto(PromosExternalDto promoExternal);
    }
}
