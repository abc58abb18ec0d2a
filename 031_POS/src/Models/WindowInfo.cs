/*
 * Holds what the front end needs to draw a full window. That covers asset paths, the check,
 * cashier, payment, modal, report and order data, extra button rows and display flags, on top of
 * the grid and window name from WindowInfoBase. It is a plain property bag; nothing here validates
 * or links the values. The constructor gives strings empty values and sets the default flags, and
 * leaves most nested objects for the builder to assign.
 */
using FrontLightning.Common.Enums;
using POS.Models.ControlInfos;
using POS.Models.Interfaces;

namespace POS.Models;

/// <summary>Информация об окне для фронта</summary>
public class WindowInfo : WindowInfoBase, IWindowInfo
{
    /// <summary>
    /// Параметр для передачи информации  включении выключении иконки версии приложения для фронта
    /// В оконном режиме отображается постоянно
    /// </summary>
    public bool IsVisibleVersion
    {
        get; set;
    }

    #region IWindowInfo Members
    /// <inheritdoc/>
    public string PathToSystemAssets
    {
        get; set;
    }

    /// <inheritdoc/>
    public string PathToProductAssets
    {
        get; set;
    }

    /// <inheritdoc/>
    public string PathToTemplateAssets
    {
        get; set;
    }

    public ICheckInfo Check
    {
        get; set;
    }

    /// <summary>
    /// Neither extra button array is set by the constructor, so both start as null rather than
    /// empty.
    /// </summary>
    public IControlInfo[] AdditionalButtons { get; set; }
    public IControlInfo[] AdditionalTopButtons { get; set; }

    /// <inheritdoc/>
    public ICashierInfo Cashier 
    { 
        get; set;
    }

    ///<inheritdoc/>
    public IPaymentInfo Payment
    {
        get; set;
    }

    /// <inheritdoc/>
    public IModalInfo Modal
    {
        get; set;
    }

    /// <inheritdoc/>
    public string Message
    {
        get; set;
    }

    /// <inheritdoc/>
    public string Title
    {
        get; set;
    }

    /// <inheritdoc/>
    public string InputText
    {
        get; set;
    }

    /// <summary>
    /// Информация о заказах
    /// </summary>
    public IHistoryOrdersInfo HistoryOrders
    {
        get; set;
    }

    /// <inheritdoc/>
    public bool IsReceiptLeft
    {
        get; set; 
    }


    /// <inheritdoc/>
    public IInfosForControls InfosForControls
    {
        get; set;
    }

    /// <inheritdoc/>
    public bool ShowHistoryZoneB
    {
        get; set;
    }

    /// <inheritdoc/>
    public IEmployeeFoodInfo EmployeeFoodInfo
    {
        get; set;
    }

    /// <inheritdoc/>
    public IReportInfo Report
    {
        get; set;
    }

    /// <inheritdoc/>
    public IProgressInfo Progress
    {
        get; set;
    }

    /// <inheritdoc/>
    public bool IsUpdateZoneCMainButtons
    {
        get; set; 
    }

    /// <inheritdoc/>
    public IDriveThruInfo DriveThruInfo
    {
        get; set;
    }

    /// <inheritdoc />
    public string ImageBase64
    {
        get; set;
    }

    /// <inheritdoc />
    public IMobileOrdersInfo MobileOrdersInfo
    {
        get; set;
    }

    /// <inheritdoc />
    public bool IsWaiting
    {
        get;
        set;
    }

    /// <inheritdoc />
    public IInitialDataInfo InitialDataInfo
    {
        get;
        set;
    }

    /// <inheritdoc />
    public IProcessLauncherInfo ProcessLauncherInfo
    {
        get;
        set;
    }

    /// <inheritdoc />
    public bool IsPosTopmost
    {
        get;
        set;
    }

    /// <inheritdoc />
    public bool IsFullScreen
    {
        // The initializer runs before the constructor body, which does not touch this property, so
        // a new window defaults to full screen.
        get;
        set;
    } = true;

    /// <inheritdoc />
    public byte[] Image
    {
        get; set;
    }

    /// <inheritdoc />
    public IExpiredKitchenOrdersInfo ExpiredKitchenOrdersInfo
    {
        get;
        set;
    }
    #endregion IWindowInfo Members

    /// <summary>
    /// The base constructor already cleared Window; setting it here again gives the same result.
    /// IsReceiptLeft, ShowHistoryZoneB, IsUpdateZoneCMainButtons and IsPosTopmost start true, while
    /// IsWaiting and IsVisibleVersion start false. InfosForControls is the only nested object
    /// created here.
    /// </summary>
    public WindowInfo()
    {
        IsWaiting = false;
        Message = string.Empty;
        Title = string.Empty;
        InputText = string.Empty;
        Window = string.Empty;
        IsReceiptLeft = true;
        InfosForControls = new InfosForControls();
        PathToSystemAssets = string.Empty;
        PathToProductAssets = string.Empty;
        PathToTemplateAssets = string.Empty;
        ShowHistoryZoneB = true;
        EmployeeFoodInfo = null;
        IsUpdateZoneCMainButtons = true;
        ImageBase64 = string.Empty;
        IsPosTopmost = true;
        Image = null;
    }
}
