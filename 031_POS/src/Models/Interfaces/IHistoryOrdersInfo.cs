/*
 * Holds an array of past orders with next and previous buttons, a selected order index, three info
 * texts and two hide flags.
 */
namespace POS.Models.Interfaces;

public interface IHistoryOrdersInfo
{
    IButtonCoreControlInfo NextButton { get; set; }
    IButtonCoreControlInfo PreviousButton { get; set; }
    IPastOrderInfo[] Orders { get; set; }
    int SelectedOrder { get; set; }
    string InfoLeft { get; set; }
    string InfoCenter { get; set; }
    string InfoRight { get; set; }
    bool IsHidden { get; set; }
    bool IsHiddenZeroPrice { get; set; }
}
