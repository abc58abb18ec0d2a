/*
 * Builds the order-selection modal for the storno flow from the orders and selected index held by
 * the StornoFeature. The layout follows the print-cheque selector but uses two-space gaps and a
 * 17-space header gap.
 */
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ViewComponent.Factories
{
    internal class GetStornoOrderSelectWindowFactory
    {

        public ModalWindow Create(XElement loadedScreens, StornoFeature storno)
        {
            var orders = storno.Orders.UpdateSetPriceStringText(false);
            var window = new OrderInfoForСompensationWindow(loadedScreens);
            window.Question = "Выберите заказ";
            string spaces = new string(' ', 2); // 2-пробельный интервал
            string spaces2 = new string(' ', 17); // 17-пробельный интервал нужен для правильно отображения 24 строке
            var pair = new PairStringString();
            pair.Key = "-1";
            pair.Value = "Номер" + spaces + "Дата" + spaces2 + "Сумма";
            window.Choices.Add(pair);
            // The loop bound comes from storno.Orders, while each row is read from its
            // price-updated copy at the same index.
            for (var i = 0; i < storno.Orders.Length; i++)
            {
                var ord = orders[i];
                string str = ord.Number.ToString();
                if (str.Length < 5)
                {
                    // Pads numbers shorter than 5 digits on the left, so 7 becomes "    7".
                    str = new string(' ', 5 - str.Length) + str;
                }
                pair = new PairStringString();
                pair.Key = $"{i}";
                pair.Value = $"{str}{spaces}{ord.CloseTime:dd.MM.yyyy HH:mm:ss}{spaces}{ord.ResultSum.ToPriceText(false)}";
                window.Choices.Add(pair);
                GridHelper.AddName(i.ToString());
            }



            // The placeholder at index 0 lines Orders up with Choices, whose first entry is the
            // "-1" header row; that is why SelectedOrderIndex gets 1 added.
            var ordersArray = new List<PastOrderDto>() { new PastOrderDto() };
            ordersArray.AddRange(orders);
            window.Orders = ordersArray.ToArray();
            window.SelectedPosition = storno.SelectedOrderIndex + 1;

            return window;
        }
    }
}
