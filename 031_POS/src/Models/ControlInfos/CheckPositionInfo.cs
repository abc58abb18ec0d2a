/*
 * Describes one line of a check. Through Positions it can hold nested lines below it, so a check
 * can form a tree of lines.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="ICheckPositionInfo"/>
    public class CheckPositionInfo : ICheckPositionInfo
    {
        public bool IsActive { get; set; }
        /// <summary>
        /// The constructor never sets Positions, so a line has no child array until one is
        /// assigned, and code walking the tree must allow for null here.
        /// </summary>
        public ICheckPositionInfo[] Positions { get; set; }
        public string TextColor { get; set; }
        public string BackgroundTextColor { get; set; }
        public bool ShowGreenDownBorder { get; set; }
        public string Command { get; set; }
        public bool Deleted { get; set; }
        public string Count { get; set; }
        public string Name { get; set; }
        public string Price { get; set; }
        public string AlignmentForName { get; set; }
        public bool ShowOnlyName { get; set; }
        /// <summary>
        /// Starts at 1. This class does not set a child line's level from its parent, so whoever
        /// builds the tree must assign it.
        /// </summary>
        public int Level { get; set; }
        public bool NameWithStar { get; set; }

        /// <summary>
        /// All strings start empty and all flags false, so a new line is a blank, inactive level-1
        /// entry with no star or border.
        /// </summary>
        public CheckPositionInfo()
        {
            TextColor = string.Empty;
            BackgroundTextColor = string.Empty;
            ShowGreenDownBorder = false;
            Command = string.Empty;
            Deleted = false;
            Count = string.Empty;
            Name = string.Empty;
            Price = string.Empty;
            AlignmentForName = string.Empty;
            ShowOnlyName = false;
            IsActive = false;
            Level = 1;
            NameWithStar = false;
        }
    }
}
