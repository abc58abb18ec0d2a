/*
 * Adds a plugins-menu button that first checks that all cafe sessions are open and then reads a
 * dish code. It creates six test orders: two plain orders with five units of the dish, two more
 * that are also paid in cash in full and sent to fiscal receipt printing, and two delivery orders
 * for pickup two hours ahead. Every order carries the terminal id as CreaterTerminalId external
 * data. Each step submits its own edit session under static credentials, so orders created before
 * a failure stay. Cash register status and data are logged around each fiscal print and after any
 * failure, with timings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Data.View;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Editors.Stubs;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Extensions;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.UI;

#nullable enable

namespace Brarovo.Front.Api.TordeNo.DevTools;

internal class HungOrdersCreator : DisposableImpl
{
    private static readonly IOperationService Os = PluginContext.Operations;
    private static readonly ILog Log = PluginContext.Log;
    /// <summary>
    /// Static initializers run in declaration order, so Os is set before this PIN login runs once,
    /// when the type is first used; all instances share the result.
    /// </summary>
    private static readonly ICredentials Credentials = Os.AuthenticateByPin("12344321");
    /// <summary>
    /// Shared by AddItemsWithGroupModifier and PrintFiscalReceipt. Each restarts it, and within one
    /// handler they run one after another, so a restart does not cut into another measurement.
    /// </summary>
    private static readonly Stopwatch Sw = new();

    private readonly string paymentName;
    private readonly Guid terminalId;
    private readonly Settings settings;
        
    public HungOrdersCreator(string paymentName, Guid terminalId, Settings settings)
    {
        this.paymentName = paymentName;
        this.terminalId = terminalId;
        this.settings = settings;
        var resources = Resources;

        var compDisposable = new CompositeDisposable();
        compDisposable.Add(Os.AddButtonToPluginsMenu("HO: Создать зависшие заказы", vm =>
        {
            try
            {
                // Nothing is created unless all cafe sessions are open.
                if (!Os.IsAllCafeSessionsOpen())
                {
                    vm.Item1.ShowClosePopup("Результат", "Не открыта кассовая смена");
                    return;
                }

                var dialogResult =
                    (NumberInputDialogResult)vm.Item1.ShowInputDialog(
                        "Введите код блюда.", InputDialogTypes.NumKeyboard, 2100);
                if (dialogResult == null)
                {
                    vm.Item1.ShowClosePopup("Ошибка", "Ошибка ввода, сценарий будет прерван.");
                    return;
                }

                var num = dialogResult.Number;
                    
                // The same dish code is used for every order; the first pair stays unpaid, the
                // second pair is paid and fiscalized.
                CreateAndFillOrder(num.ToString(), false);
                CreateAndFillOrder(num.ToString(), false);
                    
                CreateAndFillOrder(num.ToString(), true);
                CreateAndFillOrder(num.ToString(), true);
                    
                CreateDeliveryOrder(num.ToString());
                CreateDeliveryOrder(num.ToString());

                vm.Item1.ShowClosePopup("Результат", "Заказы успешно оплачены!");
            }
            catch (Exception e)
            {
                Log.Error(e.ToString());

                // For PaymentActionFailedException the popup shows Details; any other exception
                // shows its Message.
                if (e is PaymentActionFailedException paymentActionFailedException)
                {
                    Log.Error("Payment action failed exception: '" + paymentActionFailedException.Details + "'");
                    vm.Item1.ShowClosePopup("Ошибка", 
                        "Details из PaymentActionFailedException: '" + paymentActionFailedException.Details + "'");
                }
                else
                {
                    vm.Item1.ShowClosePopup("Ошибка", "Описание ошибки: '" + e.Message + "'");
                }

                // Both status helpers catch their own errors and return null or false. This inner
                // catch guards what is left, such as logging, and keeps the handler from throwing
                // after the error popup.
                try
                {
                    Log.Info($"Try get status after exception.");
                                    
                    var cashRegisterStatus = TryGetCashRegisterStatus();
                    Log.Info($"Cash register status after exception: {cashRegisterStatus}");
                    var res = TryGetCashRegisterData(out var r1);
                    Log.Info($"Cash register data after exception: {res}");
                }
                catch (Exception ex)
                {
                    Log.Warn(ex.ToString());
                    if (e is PaymentActionFailedException paymentActionException)
                    {
                        Log.Warn($"Payment action failed exception: {paymentActionException.Details}");
                    }
                }
            }
        }));

        resources.Add(compDisposable);
    }
    
    private void CreateDeliveryOrder(string dishNumber)
    {
        var now = DateTime.Now;
        // SingleOrDefault with the null-forgiving operator passes null on when no order type has
        // the configured pickup name, and throws when several share it.
        var orderType = Os.GetOrderTypes().SingleOrDefault(ax => ax.Name == settings.OrderTypeNames.DeliveryPickupName)!;
        // Pickup is two hours after now, e.g. 10:00 gives 12:00.
        var preOrderedWhen = now.AddHours(2);

        var editSession = Os.CreateEditSession();
        var deliveryOrderStub = editSession.CreateDeliveryOrder(default, now, "+7 000 000-00-00", default, preOrderedWhen,
            orderType, default);

        SetDeliveryPriceCategory(editSession, deliveryOrderStub);
        var guest = editSession.AddOrderGuest("test guest", deliveryOrderStub);
        InitFirstProduct(dishNumber, editSession, deliveryOrderStub, guest);
        
        // Get(deliveryOrderStub) maps the stub to the saved order, which the second session below
        // needs, since the terminal id is attached to the existing order in its own submit.
        var order = Os.SubmitChanges(editSession, Credentials).Get(deliveryOrderStub);

        editSession = Os.CreateEditSession();
        editSession.AddOrderExternalData("CreaterTerminalId",
            new ExternalDataItem(terminalId.ToString()), order);
        Os.SubmitChanges(editSession, Credentials);
    }

    private void InitFirstProduct(string dishNumber, IEditSession editSession, 
        INewDeliveryOrderStub deliveryOrderStub, IOrderGuestItemStub guest)
    {
        if (deliveryOrderStub == null)
        {
            throw new ArgumentNullException(nameof(deliveryOrderStub));
        }

        // Single throws when no product, or more than one, has this number, while
        // AddItemsWithGroupModifier takes the first match.
        var product = PluginContext.Operations.GetActiveProducts().Single(p => p.Number == dishNumber);
        // Size rule: none for an unsized product, else the scale's default size or, failing that,
        // the first size of the scale.
        var productSize = product.Scale != null ? product.Scale.DefaultSize ?? 
                                                  PluginContext.Operations.GetProductScaleSizes(product.Scale)[0] : null;

        editSession.AddOrderProductItem(amount: 1, product:product,
            order: deliveryOrderStub, guest: guest, productSize:productSize);
    }
    
    private void SetDeliveryPriceCategory(IEditSession editSession, INewDeliveryOrderStub deliveryOrderStub)
    {
        // If no price category has the configured delivery code, null is passed to
        // ChangePriceCategory; several matches throw.
        var deliveryPriceCategory = Os.GetPriceCategories().SingleOrDefault(ax => ax.Code == settings.PriceCategories.Delivery);
        editSession.ChangePriceCategory(deliveryPriceCategory, deliveryOrderStub);
    }
    
    private void CreateAndFillOrder(string dishNumber, bool fiscalize)
    {
        var order = CreateOrder(terminalId);
        // The order is re-read by id, so the order passed on reflects its saved state.
        order = Os.GetOrderById(order.Id);
            
        AddItemsWithGroupModifier(order, dishNumber);

        if (fiscalize)
        {
            var status = TryGetCashRegisterStatus();
            Log.Info("Cash register status before print.: " + status);
            var res = TryGetCashRegisterData(out var r);
            Log.Info("Cash register data before print.: " + res);
                
            // The order is re-read again after the items were submitted, so the ResultSum used for
            // the payment includes the five units.
            order = Os.GetOrderById(order.Id);
            PrintFiscalReceipt(order, paymentName);
                
            status = TryGetCashRegisterStatus();
            Log.Info("Cash register status after print.: " + status);
            res = TryGetCashRegisterData(out var r2);
            Log.Info("Cash register data after print.: " + res);
        }
    }

    private static IOrder CreateOrder(Guid terminalId)
    {
        var editSession = Os.CreateEditSession();
        var newOrder = editSession.CreateOrder();
        // Unlike delivery orders, these orders get the terminal id in the creating session itself,
        // on the new order stub.
        editSession.AddOrderExternalData("CreaterTerminalId", new ExternalDataItem(terminalId.ToString()), newOrder);
        editSession.ChangeOrderOriginName("Sample Plugin", newOrder);
        editSession.AddOrderGuest(default, newOrder);
        // Get(newOrder) returns the saved order that matches the stub.
        return Os.SubmitChanges(editSession, Credentials).Get(newOrder);
    }

    private static long AddItemsWithGroupModifier(IOrder order, string dishNumber)
    {
        var methodName = "AddItemsWithGroupModifier";
                
        Log.Info($"Begin {methodName}");

        var editSession = Os.CreateEditSession();
        var products = Os.GetActiveProducts();
        var dish = products.First(i => i.Number == dishNumber);
        // Five units of the dish go to the order's first guest, which CreateOrder always adds; a
        // sized dish takes the same size as the delivery orders' first product.
        editSession.AddOrderProductItem(new decimal(5), dish, order, order.Guests.First(),
            dish.Scale != null ? dish.Scale.DefaultSize ?? Os.GetProductScaleSizes(dish.Scale)[0] : null);

        // Only SubmitChanges is timed; the elapsed milliseconds are logged and returned.
        Sw.Restart();

        Os.SubmitChanges(editSession, Credentials);

        Sw.Stop();
                
        Log.Info($"End {methodName} {Sw.ElapsedMilliseconds} ms.");

        return Sw.ElapsedMilliseconds;
    }
        
    private static void PrintFiscalReceipt(IOrder order, string paymentName)
    {
        var methodName = "PrintFiscalReceipt";
                
        Log.Info($"Begin {methodName}");

        Sw.Restart();

        var paymentTypes = Os.GetPaymentTypes();
        // Only cash payment types with exactly the configured name qualify; First throws if none
        // does.
        var paymentType = paymentTypes.First(ax => ax.Kind == PaymentTypeKind.Cash && ax.Name == paymentName);
                
        Log.Info("Try add payment with name: '" + paymentType.Name + "'.");
        // The payment covers the full ResultSum, then the fiscal cheque is printed before the
        // payment order; the stopwatch times both together.
        Os.AddPaymentItem(order.ResultSum, default(IPaymentItemAdditionalData), paymentType, order, Credentials);
        Log.Info("Payment was successfully added.");

        Log.Info("Try to print fiscal receipt.");
        Os.PrintFiscalChequeBeforePaymentOrder(order, true, Credentials);
        Log.Info("Fiscal receipt was successfully printed.");

        Sw.Stop();
                
        Log.Info($"End {methodName} {Sw.ElapsedMilliseconds} ms.");
    }
        
    private static int? TryGetCashRegisterStatus()
    {
        var stopwatch = Stopwatch.StartNew();
        int? retRes;
            
        try
        {
            // Uses the first point of sale of the host terminal; if there is none, or it has no
            // cash register, the result is null and a warning is logged.
            var pointOfSale = Os.GetHostTerminalPointsOfSale().FirstOrDefault();
            var cashRegister = pointOfSale?.CashRegister;
            if (cashRegister == null)
            {
                Log.Warn("Could not found cash register. Check iikoOffice.");
                retRes = null;
                return retRes;
            }

            // Only the SessionStatus field is requested, and the method returns it. Any exception
            // is logged and yields null, and the finally block logs the elapsed time on every
            // path.
            var res = Os.GetCashRegisterStatus(cashRegister, new List<CashRegisterStatusField>()
                            { CashRegisterStatusField.SessionStatus }, Credentials);
            
            retRes = res.SessionStatus;
            return retRes;
        }
        catch (Exception e)
        {
            Log.Error(e.ToString());
            retRes = null;
            return retRes;
        }
        finally
        {
            stopwatch.Stop();
            Log.Info($"Execution time method {nameof(TryGetCashRegisterStatus)} was {stopwatch.ElapsedMilliseconds} ms.");
        }
    }
        
    private bool TryGetCashRegisterData(out CashRegisterResult cashRegisterResult)
    {
        // The out value starts null, so it is assigned on each early return.
        cashRegisterResult = null!;
        var stopwatch = Stopwatch.StartNew();
            
        try
        {
            var pointOfSale = Os.GetHostTerminalPointsOfSale().FirstOrDefault();
            var cashRegister = pointOfSale?.CashRegister;
            if (cashRegister == null)
            {
                Log.Warn("Could not found cash register. Check iikoOffice.");
                return false;
            }
            
            var postResult = PluginContext.Operations.GetCashRegisterData(cashRegister, Credentials);
            // If the result is not a CashRegisterResult, the out value is null yet true is still
            // returned; the ?. in the log line below allows for that.
            cashRegisterResult = (postResult as CashRegisterResult)!;

            Log.Info($"Cash register data. Message: {cashRegisterResult?.Message}, NearPaperEnd: {cashRegisterResult?.NearPaperEnd}");
            return true;
        }
        catch (Exception e)
        {
            Log.Error(e.ToString());
            
            // Failures return false, and PaymentActionFailedException Details are also logged as a
            // warning.
            if (e is PaymentActionFailedException paymentActionFailedException)
            {
                Log.Warn("Payment action failed exception: " + paymentActionFailedException.Details);
            }
            
            return false;
        }
        finally
        {
            stopwatch.Stop();
            Log.Info($"Execution time method {nameof(TryGetCashRegisterData)} was {stopwatch.ElapsedMilliseconds} ms.");
        }
    }
}
