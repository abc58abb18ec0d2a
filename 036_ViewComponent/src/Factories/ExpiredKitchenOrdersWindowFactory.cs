/*
 * Builds the popup that lists expired kitchen orders, with buttons taken from the
 * expiredkitchenordersminiorbpopup screen definition. Each order becomes a row showing its shown
 * and bump times as HH:mm and its total time in whole minutes.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using InterComponentContracts.Dto.Kitchen;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    public class ExpiredKitchenOrdersWindowFactory
    {
        private readonly XElement loadedScreens;
        private readonly ExpiredKitchenOrderDto[] kitchenOrders;

        public ExpiredKitchenOrdersWindowFactory(XElement screens, ExpiredKitchenOrderDto[] kitchenOrders)
        {
            loadedScreens = screens;
            this.kitchenOrders = kitchenOrders;
        }

        public ModalWindow Create()
        {
            var view = new ExpiredKitchenOrdersWindow();
            var buttons = GridHelper.CreateButtonsCollectionNames(loadedScreens.Element(ScreenSystemId.expiredkitchenordersminiorbpopup.ToString()).Elements("btn").ToArray(), null, null, null);
            view.Buttons.AddRange(buttons);
            var viewItems = kitchenOrders.Select(order =>
            {
                // The duration runs from when the order was shown until it was bumped, or until
                // now if it has not been bumped. Both ends are converted to UTC before
                // subtracting.
                var hurriedySpan = (order.DateBump?.ToUniversalTime() ?? DateTime.UtcNow) - order.DateShown.ToUniversalTime();
                var result = new ExpiredKitchenOrder()
                {
                    DateBump = order.DateBump?.ToString("HH:mm"),
                    DateShown = order.DateShown.ToString("HH:mm"),
                    ExternalNumber = order.ExternalNumber,
                    OrderNumber = order.OrderNumber,
                    TimeTotal = $"{(int)Math.Round(hurriedySpan.TotalMinutes, MidpointRounding.AwayFromZero)} мин."
                };
                return result;
            });
            // ToArray runs the deferred Select once, so "now" for unbumped orders is taken when
            // the popup is created.
            view.ExpiredKitchenOrders = viewItems.ToArray();
            return view;
        }
    }
}
