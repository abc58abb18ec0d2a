using POS.Models;

namespace POS.Models.Interfaces
{
    /// <summary>
    /// Инфо по контролу для опроса заказов
    /// </summary>
    public interface IMobileOrdersControlInfo : IControlInfo, IInfo
    {
        /// <summary>
        /// Buttons that scroll the mobile orders list, built from the same button info as other
        /// buttons.
        /// </summary>
        IButtonCoreControlInfo UpButton { get; set; }

        IButtonCoreControlInfo DownButton { get; set; }
    }
}
