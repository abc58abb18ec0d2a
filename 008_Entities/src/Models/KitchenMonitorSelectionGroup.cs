/*
 * Holds an array of monitors and an index marking one of them as selected.
 */
namespace Entities.Models;

public sealed record KitchenMonitorSelectionGroup
{
    public int SelectedMonitorIndex { set; get; }
    public KitchenMonitor[] Monitors { set; get; }
}
