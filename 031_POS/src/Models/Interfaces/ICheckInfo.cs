/*
 * Holds what one check view shows: its item positions, message entries, order number, side texts,
 * button text, selection and display flags.
 */
namespace POS.Models.Interfaces;

public interface ICheckInfo
{
    ICheckPositionInfo[] Positions { get; set; }
    /// <summary>
    /// Messages use the same type as positions, so they share its fields.
    /// </summary>
    ICheckPositionInfo[] Messages { get; set; }
    string NumberOrder { get; set; }
    string AdditionalInfoLeft { get; set; }
    string AdditionalInfoRight { get; set; }
    string BtnText { get; set; }
    int? SelectedIndex { get; set; }
    string BackGroundForMessages { get; set; }
    bool SelectEnabled { get; set; }
    bool ScrollDown { get; set; }
    bool IsVisible { get; set; }
    bool IsStopList { get; set; }
}
