/*
 * Values for DeliveryInfo.State; None is zero, the value of a new instance.
 */
namespace Entities.Enums
{
    public enum DeliveryOrderStates
    {
        None,
        Created,
        ServiceSelected,
        ExternalNumberEntered,
        ManagerAuthRequested,
        Canceled
    }
}
