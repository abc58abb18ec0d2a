/*
 * Carries a check's contents for display. It has an order number, left and right side info,
 * position and message lines, and flags for selection, scrolling, visibility and stop-list mode.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="ICheckInfo"/>
    public class CheckInfo : ICheckInfo
    {
        public string NumberOrder { get; set; }
		public string AdditionalInfoLeft { get; set; }
        public string AdditionalInfoRight { get; set; }

        public ICheckPositionInfo[] Positions { get; set; }
        public ICheckPositionInfo[] Messages { get; set; }

        public string BtnText { get; set; }
        /// <summary>
        /// Nullable, so null means no line is selected, which no index value could express.
        /// </summary>
        public int? SelectedIndex { get; set; }
        public string BackGroundForMessages { get; set; }
        public bool SelectEnabled { get; set; }
        public bool ScrollDown { get; set; }
        public bool IsVisible { get; set; }
        public bool IsStopList { get; set; }

        /// <summary>
        /// Strings and both arrays start empty, selection is enabled and the check visible.
        /// SelectedIndex and BackGroundForMessages are left null.
        /// </summary>
        public CheckInfo()
        {
            BtnText = string.Empty;
            NumberOrder = string.Empty;
            AdditionalInfoLeft = string.Empty;
            AdditionalInfoRight = string.Empty;
            Positions = new ICheckPositionInfo[] { };
            Messages = new ICheckPositionInfo[] { };
            SelectEnabled = true;
            ScrollDown = false;
            IsVisible = true;
            IsStopList = false;
        }
    }
}
