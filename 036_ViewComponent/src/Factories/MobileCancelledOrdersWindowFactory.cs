/*
 * Builds the cancelled mobile orders modal, showing one page of orders and the receipt for the
 * current order. The page is the slice of MobileScreenData.Orders that starts at Offset and holds
 * at most ItemsOnPage entries. Each row and the two scroll buttons are registered by name with
 * GridHelper, and the receipt item count goes back to the caller through an out parameter.
 */
using System;
using System.Xml.Linq;
using InterComponentContracts.Models;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    public class MobileCancelledOrdersWindowFactory
    {
        private readonly XElement loadedScreens;
        private readonly ILogger log;
        private readonly MobileScreenData mobileScreenData;

        public MobileCancelledOrdersWindowFactory(XElement loadedScreens, MobileScreenData mobileScreenData, ILogger log)
        {
            this.loadedScreens = loadedScreens;
            this.mobileScreenData = mobileScreenData;
            this.log = log;
        }

        public ModalWindow Create(ReceiptFactory receiptFactory, out int receiptItemsCount)
        {
            // The out value gets a count before the try, so it is assigned on the null-return path
            // too; receiptFactory.Create replaces it when orders exist.
            receiptItemsCount = receiptFactory.GetReceiptItemsCount();

            MobileCancelledOrdersWindow window;
            try
            {
                window = new MobileCancelledOrdersWindow(loadedScreens);

                if (mobileScreenData.Orders.Length - mobileScreenData.Offset > 0)
                {
                    // For example, 7 orders with Offset 5 leave 2 rows, or fewer if ItemsOnPage is
                    // smaller. When Offset reaches the order count, no rows are set.
                    var itemsCount = Math.Min(MobileScreenData.ItemsOnPage, mobileScreenData.Orders.Length - mobileScreenData.Offset);
                    window.Orders = new MobileOrdes[itemsCount];
                    for (int i = 0; i < itemsCount; i++)
                    {
                        // Number is the row's position on the page, while IsSelect compares the
                        // absolute index Offset + i with Selected.
                        window.Orders[i] = new MobileOrdes
                        {
                            Number = i.ToString(),
                            Title = mobileScreenData.Orders[mobileScreenData.Offset + i].ExternalNumber ?? String.Empty,
                            IsSelect = (mobileScreenData.Offset + i) == mobileScreenData.Selected
                        };
                        GridHelper.AddName("MobileOrder " + i);
                    }
                }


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
                // Any exception is logged and the method returns null instead of the window.
                log.Error(ex);
                return null;
            }

            return window;
        }

    }
}
