/*
 * Bundles five navigation buttons, an array of order checks, a visibility flag and a nullable
 * selected index for a drive-thru view.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IDriveThruInfo"/>
    public class DriveThruInfo : IDriveThruInfo
    {
        public IButtonCoreControlInfo PreviousButton { get; set; }
        public IButtonCoreControlInfo NextButton { get; set; }
        public IButtonCoreControlInfo ReloadButton { get; set; }
        public IButtonCoreControlInfo SearchButton { get; set; }
        public IButtonCoreControlInfo ExitButton { get; set; }

        public ICheckForOrderInfo[] Checks { get; set; }

        public bool IsVisible { get; set; }
        /// <summary>
        /// There is no constructor, so the buttons, Checks and SelectedIndex start null and
        /// IsVisible false until the caller fills them.
        /// </summary>
        public int? SelectedIndex { get; set; }
    }
}
