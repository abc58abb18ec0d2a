/*
 * Builds the mobile orders modal, showing one page of orders and the receipt of the current order.
 * The window's constructor also receives the total order count, whether to show the cancel button,
 * and the selected index. Rows come from Orders starting at Offset, capped at ItemsOnPage, and
 * each row and the up/down buttons are registered by name with GridHelper.
 */
using System;
using System.Xml.Linq;
using InterComponentContracts.Models;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    public class MobileOrdersWindowFactory
    {
        private readonly XElement loadedScreens;
        private readonly ILogger log;
        private readonly MobileScreenData mobileScreenData;

        public MobileOrdersWindowFactory(XElement loadedScreens, MobileScreenData mobileScreenData, ILogger log)
        {
            this.loadedScreens = loadedScreens;
            this.mobileScreenData = mobileScreenData;
            this.log = log;
        }

        public ModalWindow Create(ReceiptFactory receiptFactory, out int receiptItemsCount)
        {
            // The out value gets a count first, so it is assigned even when the method returns
            // null.
            receiptItemsCount = receiptFactory.GetReceiptItemsCount();

            MobileOrdersWindow window;
            try
            {
                window = new MobileOrdersWindow(loadedScreens, mobileScreenData.Orders.Length,
                    mobileScreenData.ShowCancelButton, mobileScreenData.Selected);

                if (mobileScreenData.Orders.Length - mobileScreenData.Offset > 0)
                {
                    // With 7 orders and Offset 5, this gives 2 rows unless ItemsOnPage is smaller.
                    var itemsCount = Math.Min(MobileScreenData.ItemsOnPage, mobileScreenData.Orders.Length - mobileScreenData.Offset);
                    window.Orders = new MobileOrdes[itemsCount];
                    for (int i = 0; i < itemsCount; i++)
                    {
                        // Number is local to the page, while selection is tested against the
                        // absolute index Offset + i.
                        window.Orders[i] = new MobileOrdes
                        {
                            Number = i.ToString(),
                            Title = mobileScreenData.Orders[mobileScreenData.Offset + i].ExternalNumber ?? String.Empty,
                            IsSelect = (mobileScreenData.Offset + i) == mobileScreenData.Selected
                        };
                        GridHelper.AddName("MobileOrder " + i);
                    }
                }


                // The receipt is built whenever any order exists, even if the current page shows
                // no rows.
                if (mobileScreenData.Orders.Length != 0)
                {
                    var receipt = receiptFactory.Create(mobileScreenData.Receipt, out receiptItemsCount);

                    window.Check = receipt.Items;
                }

                GridHelper.AddName("МобЗакВверх");
                GridHelper.AddName("МобЗакВниз");
            }
            catch (Exception ex)
            {
                // Errors are logged and turn into a null window.
                log.Error(ex);
                return null;
            }

            return window;
        }

    }
}
