/*
 * Describes one kitchen monitor by its identifier, name and monitor type.
 */
using System;
using Entities.Enums;

namespace Entities.Models;

public sealed record KitchenMonitor
{
    public Guid Id { set; get; }
    public string Name { set; get; }
    public KitchenMonitorsType Type { set; get; }
}
