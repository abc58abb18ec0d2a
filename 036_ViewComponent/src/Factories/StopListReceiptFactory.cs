/*
 * Turns an XML-serialized list of stop-list items into a Receipt marked as a stop list.
 * CreateReceipt deserializes the list and asks the lines factory for one NormalReceiptLine per
 * item, passing the selected ids. It then wraps each line in its own ReceiptItem, so items and
 * lines match one to one in the deserialized order.
 */
using System.Collections.Generic;
using System.Linq;
using Entities.DirtyModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    internal class StopListReceiptFactory
    {
        private readonly string displayedStopListItemsSerialized;
        private readonly StopListReceiptLinesFactory normalReceiptLinesFactory;
        private readonly List<string> selectedStopListItemsId;
        private readonly System.DateTime stopListLastUpdate;

        public StopListReceiptFactory(
            string displayedStopListItemsSerialized,
            StopListReceiptLinesFactory normalReceiptLinesFactory,
            List<string> selectedStopListItemsId, System.DateTime stopListLastUpdate)
        {
            this.displayedStopListItemsSerialized = displayedStopListItemsSerialized;
            this.normalReceiptLinesFactory = normalReceiptLinesFactory;
            this.selectedStopListItemsId = selectedStopListItemsId;
            this.stopListLastUpdate = stopListLastUpdate;
        }

        public Receipt CreateReceipt()
        {
            var displayedStopListItems = XmlSerializerHelper.Deserialize<List<StopListItem>>(displayedStopListItemsSerialized);

            var stopListLines = new List<NormalReceiptLine>();
            // Every item is mapped with the same list of selected ids.
            stopListLines.AddRange(displayedStopListItems.Select(ssi => normalReceiptLinesFactory.CreateStopListLine(ssi, selectedStopListItemsId)));

            // Count is the number of lines, e.g. "5" for five items. NumberProduct shows a code
            // only when exactly one id is selected, taking the part before the first comma, so
            // "A,B" gives "Код: A". NumberOrder is empty while the update time is
            // DateTime.MinValue, and otherwise shows the time as hours, minutes and seconds.
            var stopListReceipt = new Receipt
            {
                IsStopList = true,
                Items = StopListMakeItemsFromLines(stopListLines),
                Count = stopListLines.Count.ToString(),
                SelectEnabled = true,
                Selected = -1,
                NumberProduct = selectedStopListItemsId.Count == 1 ? "Код: " + (selectedStopListItemsId[0].Split(',').FirstOrDefault()) : string.Empty,
                NumberOrder = stopListLastUpdate == System.DateTime.MinValue ? "" : "Обновлено в " + stopListLastUpdate.ToString("HH:mm:ss")
            };
            return stopListReceipt;
        }

        private ReceiptItem[] StopListMakeItemsFromLines(List<NormalReceiptLine> stopLines)
        {
            // No item is marked deleted or as a line, and each one holds a list with exactly one
            // line.
            var receiptItems = stopLines.Select(sl => new ReceiptItem
            {
                Deleted = false,
                Line = false,
                Lines = new List<ReceiptLine> { sl }
            }).ToArray();

            return receiptItems;
        }
    }
}
