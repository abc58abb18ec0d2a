/*
 * Ties one kitchen identifier to two monitor groups: the monitors available and the monitors
 * selected.
 */
using System;

namespace Entities.Models;

public sealed record KitchenMonitorSelectionData
{
    public Guid KitchenGuid { set; get; }
    public KitchenMonitorSelectionGroup AvailableMonitors { set; get; }
    public KitchenMonitorSelectionGroup SelectedMonitors { set; get; }
}
