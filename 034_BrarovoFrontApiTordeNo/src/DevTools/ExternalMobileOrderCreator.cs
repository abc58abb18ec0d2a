/*
 * Adds a plugins-menu button that builds one test order as if it came from an external mobile
 * channel. The click handler asks for a dish code and an order state. CreateExternalMobileOrder
 * then fills a single edit session in a fixed sequence: origin, comment and external data, then
 * order type, then one unit of the dish, then an external payment equal to its price. Everything
 * is submitted together in one SubmitChanges call under credentials from a PIN login. Lookups use
 * First, so a missing order type, product or payment type throws out of the handler.
 */
using System;
using System.Linq;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.View;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Editors.Stubs;
using Brarovo.Front.Api.Extensions;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.TordeNo.DevTools;

public static class ExternalMobileOrderCreator
{
    /// <summary>
    /// Used both as the order origin name and as the name of the payment type looked up in
    /// AddPayment, so a payment type with this name must exist.
    /// </summary>
    private const string OriginName = "MOP";
    private const string OrderTypeName = "Автораздача";
    private const string ExternalNumberPrefix = "M";

    public static IDisposable AddCreateMobileOrderButton()
    {
        return PluginContext.Operations.AddButtonToPluginsMenu("TordeNo: Create external mobile order.", tuple =>
        {
            var result = (NumberInputDialogResult)tuple.Item1.ShowInputDialog("Введите код блюда, которое будет добавлено в заказ.", 
                InputDialogTypes.NumKeyboard, 2100);
            // A null result stops the scenario with an error popup before any order is built.
            if (result == null)
            {
                tuple.Item1.ShowClosePopup("Ошибка", "Ошибка ввода, сценарий будет прерван.");
                return;
            }

            var orderStates = new System.Collections.Generic.List<string> { "Новый заказ", "Сохраненный на оплату" };
            int selectedState = tuple.Item1.ShowChooserPopup("Выберите состояние заказа.", orderStates);
            // Index 1 is the second entry, the saved-to-pay state; every other index, including
            // any value outside the list, creates a plain new order.
            bool isSavedOrder = selectedState == 1;

            CreateExternalMobileOrder(PluginContext.Operations, productNumber: result.Number.ToString(), isSavedToPay: isSavedOrder);
        });
    }

    private static void CreateExternalMobileOrder(IOperationService operationService, string productNumber, bool isSavedToPay = false)
    {
        IEditSession editSession = operationService.CreateEditSession();

        INewOrderStub newOrder = editSession.CreateOrder(default, default, false, default);
        var guest1 = editSession.AddOrderGuest(null, newOrder);

        AddOrderMetadata(editSession, newOrder, isSavedToPay);
        SetOrderType(operationService, editSession, newOrder);
        var productSize = AddProductToOrder(operationService, editSession, newOrder, guest1, productNumber);
        AddPayment(operationService, editSession, newOrder, productNumber, productSize);
        // Credentials are obtained just before submitting, since none of the earlier edit-session
        // steps take them.
        var credentials = operationService.AuthenticateByPin("12344321");
        
        operationService.SubmitChanges(editSession, credentials);
    }

    private static void AddOrderMetadata(IEditSession editSession, INewOrderStub newOrder, bool isSavedToPay)
    {
        editSession.ChangeOrderOriginName(OriginName, newOrder);
        editSession.ChangeOrderComment("Заказ создан через DevTools", newOrder);
        
        string currentTimeString = DateTime.Now.ToString("O");
        editSession.AddOrderExternalData("TotalTimeStamp", new ExternalDataItem(currentTimeString, true), newOrder);
        
        if (isSavedToPay)
        {
            editSession.AddOrderExternalData("SaveTime", new ExternalDataItem(currentTimeString, true), newOrder);
            editSession.AddOrderExternalData("AUTO_ORDER_STATUS", new ExternalDataItem(true.ToString(), true), newOrder);
        }
        
        Random random = new Random();
        // random.Next(0, 1000) gives 0 to 999 and D3 pads to three digits, so 7 becomes M007 and
        // 452 becomes M452; numbers can repeat between orders.
        string externalNumber = $"{ExternalNumberPrefix}{random.Next(0, 1000):D3}";
        editSession.ChangeOrderExternalNumber(externalNumber, newOrder);
    }

    private static void SetOrderType(IOperationService operationService, IEditSession editSession, INewOrderStub newOrder)
    {
        var orderType = operationService.GetOrderTypes().First(type => type.Name == OrderTypeName);
        editSession.SetOrderType(orderType, newOrder);
    }

    private static Brarovo.Front.Api.Data.Assortment.IProductSize AddProductToOrder(IOperationService operationService, IEditSession editSession, INewOrderStub newOrder, 
        INewOrderGuestItemStub guest, string productNumber)
    {
        var productFromMenu = operationService.GetActiveProducts().First(p => p.Number == productNumber);
        
        Brarovo.Front.Api.Data.Assortment.IProductSize productSize = null;
        if (productFromMenu.Scale != null)
        {
            // A sized product takes its scale's default size, else the first size listed for the
            // scale; an unsized product gets null, and the size is returned so AddPayment prices
            // the same size.
            productSize = productFromMenu.Scale.DefaultSize ?? operationService.GetProductScaleSizes(productFromMenu.Scale)[0];
        }
        
        editSession.AddOrderProductItem(1.0m, productFromMenu, newOrder, guest, productSize);
        return productSize;
    }

    private static void AddPayment(IOperationService operationService, IEditSession editSession, 
        INewOrderStub newOrder, string productNumber, Brarovo.Front.Api.Data.Assortment.IProductSize productSize)
    {
        var product = operationService.GetActiveProducts().First(p => p.Number == productNumber);
        var paymentType = operationService.GetPaymentTypes().First(type => type.Name == OriginName);
        
        // The payment equals the price of one unit of the size added, matching the single item
        // added with amount 1.
        editSession.AddExternalPaymentItem(operationService.GetPrice(product, productSize, null, DateTime.Now), true, default, default, paymentType, newOrder);
    }
}
