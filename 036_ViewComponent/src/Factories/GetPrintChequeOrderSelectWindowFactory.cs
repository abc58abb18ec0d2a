/*
 * Builds the order-selection modal for reprinting a cheque. It shows a header row and then one
 * formatted row per past order, and attaches the matching order objects so a chosen row maps back
 * to its order. Prices are formatted first by UpdateSetPriceStringText, and the initial highlight
 * comes from the stored selected index.
 */
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ViewComponent.Factories
{
    public class GetPrintChequeOrderSelectWindowFactory
    {
        private readonly XElement loadedScreens;
        private readonly PastOrderDto[] printChequeOrders;
        private readonly int printChequeSelectedOrderIndex;

        public GetPrintChequeOrderSelectWindowFactory(
            XElement loadedScreens,
            PastOrderDto[] printChequeOrders,
            int printChequeSelectedOrderIndex)
        {
            this.loadedScreens = loadedScreens;
            this.printChequeOrders = printChequeOrders;
            this.printChequeSelectedOrderIndex = printChequeSelectedOrderIndex;
        }

        public ModalWindow Create(PastOrderDto[] orders)
        {
            PastOrderDto[] orders2 = orders.UpdateSetPriceStringText(false);
            OrderInfoForPrintChequeWindow window = new OrderInfoForPrintChequeWindow(loadedScreens);
            window.Question = "Выберите заказ";
            string spaces = new string(' ', 4); // 4-пробельный интервал
            string spaces2 = new string(' ', 19); // 19-пробельный интервал нужен для правильно отображения 22 строке
            PairStringString pair = new PairStringString();
            // Key "-1" marks the column-header row, so it can't collide with order row keys, which
            // start at 0.
            pair.Key = "-1";
            pair.Value = "Номер" + spaces + "Дата" + spaces2 + "Сумма";
            window.Choices.Add(pair);
            // The loop runs once per entry of the constructor's array and reads orders2 at the
            // same index.
            for (int i = 0; i < printChequeOrders.Length; i++)
            {
                var ord = orders2[i];
                string str = ord.Number.ToString();
                if (str.Length < 5)
                {
                    // Left-pads the order number to width 5, so 42 becomes "   42" and the date
                    // column lines up.
                    str = new string(' ', 5 - str.Length) + str;
                }
                pair = new PairStringString();
                pair.Key = $"{i}";
                pair.Value = $"{str}{spaces}{ord.CloseTime:dd.MM.yyyy HH:mm:ss}{spaces}{ord.ResultSum.ToPriceText(false)}";
                window.Choices.Add(pair);
                GridHelper.AddName(i.ToString());
            }

            // A blank placeholder at index 0 sits under the header row, so Orders[k] matches
            // Choices[k]. This is also why SelectedPosition adds 1: a stored index of 0 highlights
            // row 1.
            var arrayOrders = new List<PastOrderDto>() {new PastOrderDto()};
            arrayOrders.AddRange(orders2);
            window.Orders = arrayOrders.ToArray();
            window.SelectedPosition = printChequeSelectedOrderIndex + 1;
            return window;
        }
    }
}
