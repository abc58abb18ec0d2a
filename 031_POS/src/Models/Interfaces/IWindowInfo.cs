namespace POS.Models.Interfaces;

/// <summary>
/// Всё, что окно UI показывает по одному кадру плагина: зоны, кнопки, чек, модальное окно и данные
/// для отдельных элементов (собирает PosAgentModel.DataResiver).
/// </summary>
public interface IWindowInfo : IWindowInfoBase
{
    bool IsVisibleVersion { get; set; }
    string PathToSystemAssets { get; set; }
    string PathToProductAssets { get; set; }
    string PathToTemplateAssets { get; set; }
    /// <summary>
    /// Any of these sub-objects may be null. The grid view models check each one before reading it
    /// and keep their old values when it is missing.
    /// </summary>
    ICheckInfo Check { get; set; }
    IControlInfo[] AdditionalButtons { get; set; }
    IControlInfo[] AdditionalTopButtons { get; set; }
    ICashierInfo Cashier { get; set; }
    IPaymentInfo Payment { get; set; }
    IModalInfo Modal { get; set; }
    /// <summary>
    /// TextBlockUnderlineViewModel shows this text. Mobile orders carry a separate message of their
    /// own.
    /// </summary>
    string Message { get; set; }
    string Title { get; set; }
    string InputText { get; set; }
    IHistoryOrdersInfo HistoryOrders { get; set; }
    bool IsReceiptLeft { get; set; }
    IInfosForControls InfosForControls { get; set; }
    bool ShowHistoryZoneB { get; set; }
    IEmployeeFoodInfo EmployeeFoodInfo { get; set; }
    IReportInfo Report { get; set; }
    IProgressInfo Progress { get; set; }
    bool IsUpdateZoneCMainButtons { get; set; }
    IDriveThruInfo DriveThruInfo { get; set; }
    string ImageBase64 { get; set; }
    IMobileOrdersInfo MobileOrdersInfo { get; set; }
    bool IsWaiting { get; set; }
    IInitialDataInfo InitialDataInfo { get; set; }
    IProcessLauncherInfo ProcessLauncherInfo { get; set; }
    bool IsPosTopmost { get; set; }
    bool IsFullScreen { get; set; }
    /// <summary>
    /// ImageFromByteArrayContentViewModel reads these raw bytes. ImageBase64 above is a separate
    /// field.
    /// </summary>
    byte[] Image { get; set; }
    IExpiredKitchenOrdersInfo ExpiredKitchenOrdersInfo { get; set; }
}
