/*
 * Describes one check line and how it is drawn. Count and Price are strings, and a line can hold
 * child lines of its own type.
 */
namespace POS.Models.Interfaces;

public interface ICheckPositionInfo : IInfo
{
    /// <summary>
    /// Each child is itself a position that can hold further children.
    /// </summary>
    ICheckPositionInfo[] Positions { get; set; }
    string TextColor { get; set; }
    string BackgroundTextColor { get; set; }
    bool ShowGreenDownBorder { get; set; }
    string Command { get; set; }
    bool Deleted { get; set; }
    string Count { get; set; }
    string Name { get; set; }
    string Price { get; set; }
    bool ShowOnlyName { get; set; }
    string AlignmentForName{ get; set; }
    bool IsActive { get; set; }
    int Level { get; set; }
    bool NameWithStar { get; set; }
}
