/*
 * Writes payment and fiscal printer failures to a dedicated NLog logger and tags each event with
 * an EventType scope property. Both methods return early when error logging is disabled, so no
 * scope or context object is created in that case.
 */
using Newtonsoft.Json;
using NLog;
using Brarovo.Front.Api.Data.Orders;
using System;
using LogManager = NLog.LogManager;

namespace InterComponentServices;

public static class CalvaraMonitoringLogger
{
    private const string LoggerName = "CalvaraMonitoringLogger";

    private static readonly ILogger Logger = LogManager.GetLogger(LoggerName);

    public static void LogPaymentError(
        Brarovo.Front.Api.Exceptions.PaymentActionFailedException exception,
        IOrder order)
    {
        if (Logger.IsErrorEnabled == false)
        {
            return;
        }

        // With a using declaration, the property stays attached to log events until the method
        // returns.
        using var _ = ScopeContext.PushProperty("EventType", EventType.PaymentException);
        var orderData = new OrderDataContext(order);
        Logger.Error("An error occurred while paying for the order: {@ErrorMessage}. OrderData: {@OrderData}.",
            exception.Details, orderData);
    }

    public static void LogCashRegisterError(Exception exception)
    {
        if (Logger.IsErrorEnabled == false)
        {
            return;
        }

        using var _ = ScopeContext.PushProperty("EventType", EventType.FiscalPrinterException);
        Logger.Error(exception, "An error occurred while obtaining the fiscal printer status: {@ErrorMessage}",
            exception.Message);
    }
}

internal struct OrderDataContext
{
    public int OrderNumber { get; set; }
    public Guid OrderId { get; set; }

    public OrderDataContext(IOrder order)
    {
        this.OrderNumber = order.Number;
        this.OrderId = order.Id;
    }
}
