/*
 * Builds the full receipt text for the order held in the shared OrderNew: it sets ReceiptTotal
 * from the order total, fills the promo, combo and item position arrays, sorts the combo and item
 * ones, then joins header lines with main lines. The four helper services are built once and all
 * read and write that same OrderNew, so values set by one step are what later steps see.
 */
using System.Collections.Generic;

namespace BusinessLogicComponent.Controller.ReceiptLinesService
{
    // класс, отвечающий за создание строк для чека

    internal class ReceiptLinesCoreService
    {
        private readonly OrderNew orderNew;
        private readonly ReceiptLinesArrayCountService receiptLinesArrayCountService;
        private readonly ReceiptLinesSortService receiptLinesSortService;
        private readonly ReceiptLinesHeaderService receiptLinesHeaderService;
        private readonly ReceiptLinesMainLinesService receiptLinesMainLinesService;

        public ReceiptLinesCoreService(BusinessLogicControllerComponent controller, OrderNew orderNew,
                                       Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels.Settings settings,
                                       StopListService stopListService, NLog.ILogger log)
        {
            this.orderNew = orderNew;
            receiptLinesArrayCountService = new ReceiptLinesArrayCountService(settings, orderNew);
            receiptLinesSortService = new ReceiptLinesSortService(settings);
            receiptLinesHeaderService = new ReceiptLinesHeaderService(controller, settings, stopListService, orderNew);
            receiptLinesMainLinesService = new ReceiptLinesMainLinesService(orderNew, settings, log);
        }

        // создаёт чек
        public string MakeReceiptLines(bool showPrices, bool showSauceError, List<int> notActive, ref int comboSelected, ref int selected, ref bool noErrors)
        {
            string receiptLines = string.Empty;
            // productInfo goes by ref into main-line filling, and the instance it holds afterwards
            // is what the partly-unavailable rendering receives.
            ReceiptProductInfo productInfo = new ReceiptProductInfo(showPrices, showSauceError, notActive);
            orderNew.ReceiptTotal = orderNew.InternalOrder.Total;
            // Positions must be filled before sorting, and the stop-list headers read these arrays
            // later in the same pass.
            CreatePositionsArrays();
            SortCombosAndItems();
            // Need and Sauces are reset before main-line filling and read only afterwards in
            // FillAdditionalHeaders; resetting after it would clear anything stored in them during
            // this pass.
            orderNew.Need = new Dictionary<string, int>();
            orderNew.Sauces = 0;
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            st.Append(receiptLinesHeaderService.FillReceiptHeaderLines(orderNew.InternalOrder));
            st.Append(receiptLinesMainLinesService.FillMainReceiptLines(ref comboSelected, ref selected, ref productInfo));
            // Additional headers are built last but prepended, so the reminder, shortfall,
            // stop-list and promo lines sit above the locator and item lines.
            st = FillAdditionalHeaders(showSauceError, ref noErrors).Append(st);
            receiptLines = st.ToString();
            // A non-null notActive discards the text built above in favour of the
            // partly-unavailable rendering, though noErrors and StopListItems were already updated
            // by the header calls.
            if (notActive != null)
            {
                receiptLines = receiptLinesMainLinesService.MakePartlyNotAvailableReceiptLines(productInfo).ToString();
            }
            return receiptLines;
        }

        private void SortCombosAndItems()
        {
            receiptLinesSortService.SortComboPositions(orderNew.InternalOrder, ref orderNew.ComboPositions);
            receiptLinesSortService.SortReceiptItems(orderNew.InternalOrder, ref orderNew.ItemPositions);
        }

        private void CreatePositionsArrays()
        {
            orderNew.PromoPositions = receiptLinesArrayCountService.CountAndFillPromoPositions();
            orderNew.ComboPositions = receiptLinesArrayCountService.CountAndFillComboPositions();
            orderNew.ItemPositions = receiptLinesArrayCountService.CountAndFillItemPositions();
        }

        // создаёт заголовки
        private System.Text.StringBuilder FillAdditionalHeaders(bool showSauceError, ref bool noErrors)
        {
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            st.Append(receiptLinesHeaderService.MakeReminderLines());
            st.Append(receiptLinesHeaderService.MakeComboSauceHeaderLines(orderNew.Need, orderNew.Sauces, showSauceError, ref noErrors));
            // Refunds, write-off mode and finished orders skip the stop-list check, leaving
            // StopListItems and noErrors as they were.
            if (!orderNew.IsStornoProducts && !orderNew.IsPosInWriteOffMode && orderNew.State != Entities.Enums.OrderState.Finished)
            {
                st.Append(receiptLinesHeaderService.MakeStopListErrorHeaders(ref orderNew.StopListItems, showSauceError, ref noErrors));
            }
            st.Append(receiptLinesHeaderService.MakePromoHeaderLines());
            return st;
        }
    }
}
