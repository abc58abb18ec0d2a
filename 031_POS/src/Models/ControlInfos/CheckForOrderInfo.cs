/*
 * Holds one order's check for display: selection flag, number, title, position lines and a car
 * photo string.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="ICheckForOrderInfo"/>
    public class CheckForOrderInfo : ICheckForOrderInfo
    {
        public bool IsSelect { get; set; }
        public string Number { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        /// <summary>
        /// IsShowCarPhoto defaults to true, and every string and array starts empty, so a new check
        /// can be read without null checks.
        /// </summary>
        public bool IsShowCarPhoto { get; set; } = true;
        public ICheckPositionInfo[] Positions { get; set; } = new ICheckPositionInfo[] { };
        public string CarPhoto { get; set; } = string.Empty;
    }
}
