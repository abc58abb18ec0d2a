using System;
using Integration.KdsBalancerPlugin.CallModels;

namespace Integration.KdsBalancerPlugin
{
    /// <summary>
    /// Kitchens (kitchen groups) with their queues and terminals, switched on and off.
    /// </summary>
    public interface IMultipleKitchenService
    {
        GetKitchenAndQueueStatusesResponse GetKitchensStatuses(Guid? kitchenGuid = null);

        GetKitchenTerminalsResponse GetKitchenTerminals(Guid kitchenId);

        SwitchKitchenGroupAndTerminalsResponse SwitchKitchenGroupAndTerminals(Guid kitchenId, bool turnOn, Guid[] terminals);
    }
}
