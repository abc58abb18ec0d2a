/*
 * Declares translation of an organization order type object into the shared order type enum.
 */
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace InterComponentServices.Interfaces
{
    public interface IOrderTypeMapper
    {
        OrderTypes MapToDto(IOrderType orderType);
    }
}
