

/*
 * Groups previous, next, reload, search and exit buttons with an array of order checks, a
 * visibility flag and an optional selected index.
 */
namespace POS.Models.Interfaces;

public interface IDriveThruInfo
{
    IButtonCoreControlInfo PreviousButton { get; set; }
    IButtonCoreControlInfo NextButton { get; set; }
    IButtonCoreControlInfo ReloadButton { get; set; }
    IButtonCoreControlInfo SearchButton { get; set; }
    IButtonCoreControlInfo ExitButton { get; set; }
    ICheckForOrderInfo[] Checks { get; set; }
    bool IsVisible { get; set; }
    int? SelectedIndex { get; set; }
}
