/*
 * Produces the tagged header lines that sit above the receipt items, each line being a tag, a
 * colour and text separated by semicolons and ended by a newline. Every method reads the shared
 * OrderNew and its InternalOrder and returns text for the caller to join; locator and mode banners
 * come from one method, while the reminder, combo and sauce shortfalls, stop-list errors and promo
 * status come from separate public methods. The stop-list check needs the promo, combo and item
 * position arrays filled beforehand, and the shortfall and stop-list methods can only clear the
 * caller's noErrors flag, never set it.
 */
using InterComponentContracts.Models;
using InterComponentContracts.Dto;
using System;
using System.Collections.Generic;
using System.Linq;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ReceiptLinesService
{
    // класс для создания заголовков для чека

    internal class ReceiptLinesHeaderService
    {
        private readonly BusinessLogicControllerComponent controller;
        private readonly Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels.Settings settings;
        private readonly StopListService stopListService;
        private readonly OrderNew orderNew;

        public ReceiptLinesHeaderService(BusinessLogicControllerComponent controller, Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels.Settings settings,
                                         StopListService stopListService, OrderNew orderNew)
        {
            this.controller = controller;
            this.settings = settings;
            this.stopListService = stopListService;
            this.orderNew = orderNew;
        }

        // создаёт первые заголовки
        public System.Text.StringBuilder FillReceiptHeaderLines(InternalOrder internalOrder)
        {
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            string locatorNum = internalOrder.LocatorNum;
            // The locator is shown only when it is non-empty and the order is at subtotal, is
            // take-out, or is take-in with LocatorForTakeOutEnabled on.
            if (!string.IsNullOrEmpty(locatorNum) && (orderNew.State == OrderState.SubTotal || orderNew.OrderType == OrderTypes.TakeOut ||
                (orderNew.OrderType == OrderTypes.TakeIn && settings.Common.LocatorForTakeOutEnabled)))
            {
                st.Clear();
                st.Append("WholeReceiptLine;Black; Локатор: ").Append(locatorNum).Append("\n");
            }
            // в режиме списания указываем причину
            if (!string.IsNullOrWhiteSpace(orderNew.WriteOffReason) && orderNew.IsPosInWriteOffMode && orderNew.State != OrderState.Finished)
            {
                // Only one mode banner is emitted: write-off (needing a non-blank reason and an
                // unfinished order) wins over employee food, which wins over the discount, refund,
                // delivery and non-fiscal banners tested in that order.
                st.Append("WholeReceiptLine;Black;Производится списание\n")
                    .Append("WholeReceiptLine;Black;").Append(orderNew.WriteOffReason).Append("\n");
            }
            else if (orderNew.IsEmployeeFood)
            {
                st.Append("WholeReceiptLine;Black;*** ЕДА СОТР. ***\n");
            }
            else
            {
                // The discount banner stays while the order status is not Closed, even when
                // OrderState is Finished, unlike the delivery and non-fiscal banners below.
                if ((orderNew.IsOutsourceDiscountMode || orderNew.FinishedOutsourceDiscount) && internalOrder.OrderStatus != OrderStatusTypes.Closed)
                {
                    st.Append("WholeReceiptLine;Black;Обед со скидкой\n");
                }
                else if (orderNew.IsStornoProducts)
                {
                    st.Append("WholeReceiptLine;Black;Производится возмещение\n");
                }
                else if (orderNew.IsDeliveryOrder && orderNew.State != OrderState.Finished)
                {
                    st.Append("WholeReceiptLine;Black;*** ДОСТАВКА ***\n");
                }
                else if (orderNew.IsNonFiscalPaymentMode && orderNew.State != OrderState.Finished)
                {
                    st.Append("WholeReceiptLine;Black;Нефискальная оплата\n")
                        .Append("WholeReceiptLine;Black;").Append(orderNew.WriteOffReason).Append("\n");
                }
            }
            // The QR, card and empty-order notes are independent of the banner above, and each is
            // preceded by a bare ReceiptItem line.
            if (internalOrder.QrComment)
            {
                st.Append("ReceiptItem").Append("\n")
                .Append("WholeReceiptLine;Black;*****QR КОД*****\n");
            }
            if (internalOrder.CardComment)
            {
                st.Append("ReceiptItem").Append("\n")
                    .Append("WholeReceiptLine;Black;**ОПЛ. КАРТОЙ**\n");
            }
            if (internalOrder.SkipCar)
            {
                st.Append("ReceiptItem").Append("\n")
                    .Append("WholeReceiptLine;Black;ПУСТОЙ ЗАКАЗ\n");
            }
            return st;
        }

        // создаёт заголовки комбо и соусов
        public System.Text.StringBuilder MakeComboSauceHeaderLines(Dictionary<string, int> orderNewNeed, int orderNewSauces, bool showSauceError, ref bool noErrors)
        {
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            // для комбо не хватает предметов, необходимо уведомить об этом
            if (orderNewNeed.Count > 0 || orderNewSauces > 0)
            {
                noErrors = false;
                // With showSauceError off the shortfall is listed under a red banner; with it on,
                // each missing item becomes a white prompt to choose it.
                if (!showSauceError)
                {
                    st.Append(MakeMissingSauceHeaderLines(orderNewNeed, orderNewSauces));
                }
                else
                {
                    st.Append(MakeChooseItemHeaderLines(orderNewNeed, orderNewSauces));
                }
            }
            return st;
        }

        // создаёт заголовки - отсутствует
        public System.Text.StringBuilder MakeMissingSauceHeaderLines(Dictionary<string, int> orderNewNeed, int orderNewSauces)
        {
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            st.Append("WholeReceiptLine;Red;************** Отсутствует **************\n");
            // The check repeats the caller's condition, so a direct call with nothing missing
            // yields only the banner line.
            if (orderNewNeed.Count > 0 || orderNewSauces > 0)
            {
                st.Append("WholeReceiptLine;Black;");
                // first suppresses the separator before the first entry; e.g. Need {Drink: 1,
                // Fries: 2} with 3 sauces gives "1 Drink, 2 Fries, 3 Соус" on one black line, in
                // the dictionary's enumeration order.
                bool first = true;
                foreach (KeyValuePair<string, int> need in orderNewNeed)
                {
                    if (!first)
                    {
                        st.Append(", ");
                    }
                    else
                    {
                        first = false;
                    }
                    st.Append(need.Value.ToString() + " " + need.Key);
                }

                if (orderNewSauces > 0)
                {
                    if (!first)
                    {
                        st.Append(", ");
                    }
                    st.Append(orderNewSauces.ToString() + " Соус");
                }
                st.Append("\n");
            }
            return st;
        }

        // создаёт заголовки - выберите
        public string MakeChooseItemHeaderLines(Dictionary<string, int> orderNewNeed, int orderNewSauces)
        {
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            foreach (KeyValuePair<string, int> need in orderNewNeed)
            {
                // One prompt per Need key; unlike the missing-items list, the counts are not
                // shown.
                st.Append("WholeReceiptLine;White;Выберите " + need.Key + " к Комбо\n");
            }
            if (orderNewSauces > 0)
            {
                st.Append("WholeReceiptLine;White;Выберите соус\n");
            }
            return st.ToString();
        }

        // создаёт заголовки ошибок из-за наличия в стоп-листе
        public System.Text.StringBuilder MakeStopListErrorHeaders(ref int stopListItems, bool showSauceError, ref bool noErrors)
        {
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            List<string> stList = GetStopListItems();
            // какиие-то товары не доступны
            stopListItems = stList.Count;
            if (stopListItems > 0)
            {
                noErrors = false;
                bool first = true;
                System.Text.StringBuilder sc = new System.Text.StringBuilder();
                int i = 0;
                // перечисляем товары, пока сообщение короче 40 знаков
                for (; i < stList.Count && sc.Length < 40; i++)
                {
                    if (!first)
                    {
                        sc.Append(", ");
                    }
                    else
                    {
                        first = false;
                    }
                    sc.Append(stList[i]);
                }
                if (i < stList.Count)
                {
                    sc.Append(", ...");
                }
                // сообщение о стоп-листе или просьба удалить товары
                if (!showSauceError)
                {
                    // A red banner plus the list when showSauceError is off; otherwise a single
                    // white line asking to remove the listed products.
                    st.Clear();
                    st.Append("WholeReceiptLine;Red;************** В стоп-листе **************\n");
                    st.Append("WholeReceiptLine;Black;");
                    st.Append(sc);
                    st.Append("\n");
                }
                else
                {
                    st.Append("WholeReceiptLine;White;Удалите: ");
                    st.Append(sc);
                    st.Append("\n");
                }
            }
            return st;
        }

        // получаем список продуктов из стоп-листа
        private List<string> GetStopListItems()
        {
            List<string> stList = new List<string>();
            // Promo and item positions are accepted only from printedItems up to printedItems +
            // items - 1; e.g. 3 printed and 5 current items admit positions 3 through 7.
            int printedItems = orderNew.InternalOrder.PrintedItems.Count;
            int items = orderNew.InternalOrder.Items.Count;
            // All three loops share one StopListChecks and one list, so names gathered from
            // promos, then combos, then items end up in a single list in that order.
            StopListChecks stopChecks = new StopListChecks(stopListService.StoppedButAvailableProducts);
            for (int i = 0; i < orderNew.PromoPositions.Length; i++)
            {
                if (orderNew.PromoPositions[i] >= 0 && orderNew.PromoPositions[i] >= printedItems && orderNew.PromoPositions[i] < printedItems + items)
                {
                    InternalItem item = orderNew.FindItem(orderNew.PromoPositions[i]); // поиск товара по позиции
                    stopChecks.CheckProductAndAdditionalModifiers(item, ref stList);
                }
            }
            for (int i = 0; i < orderNew.ComboPositions.Length; i++)
            {
                // Combos are filtered only by deletion, with no range check against printed items,
                // unlike promos and items.
                if (!orderNew.IsComboDeleted(orderNew.ComboPositions[i]))
                {
                    InternalComboItem combo = orderNew.FindCombo(orderNew.ComboPositions[i]); // поиск комбо по позиции
                    stopChecks.CheckComboAndAdditionalModifiers(orderNew, combo, ref stList);
                }
            }
            for (int i = 0; i < orderNew.ItemPositions.Length; i++)
            {
                if (!orderNew.IsDeleted(orderNew.ItemPositions[i]) && orderNew.ItemPositions[i] >= printedItems && orderNew.ItemPositions[i] < printedItems + items)
                {
                    InternalItem item = orderNew.FindItem(orderNew.ItemPositions[i]); // поиск товара по позиции
                    stopChecks.CheckProductAndAdditionalModifiers(item, ref stList);
                }
            }
            return stList;
        }

        // создаёт заголовки в случае c акцией
        public System.Text.StringBuilder MakePromoHeaderLines()
        {
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            // обработка карт
            st.Append(MakeCardInfoHeaderLines());
            // обработка кодов акций
            st.Append(MakePromoInfoLines());
            // коды, которые ещё добавляются
            st.Append(MakePromoCodeBeingAddedLines());
            // если есть карта или код, добавляем приветствие
            if (st.Length > 0)
            {
                // The greeting is added only when at least one card, promo status or pending-code
                // line was produced; otherwise the method returns an empty builder.
                st.Insert(0, "WholeReceiptLine;Black;Добро пожаловать\n");
            }
            return st;
        }

        // строки для qr-кодов, которых ещё нет среди акций заказа
        private System.Text.StringBuilder MakePromoCodeBeingAddedLines()
        {
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            for (int i = 0; i < orderNew.QrCodes.Count; i++)
            {
                // For each QR code still in Adding state, the empty loop scans the order's promos
                // for the same code ignoring case; j reaching Promos.Count means no match, so a
                // pending line is shown, and with no promos every adding code gets one.
                if (orderNew.QrCodes[i].State == QrInfo.QrState.Adding)
                {
                    int j = 0;
                    for (; j < orderNew.InternalOrder.Promos.Count && !string.Equals(orderNew.InternalOrder.Promos[j].Code, orderNew.QrCodes[i].Code, StringComparison.OrdinalIgnoreCase); j++)
                    {
                    }
                    if (j == orderNew.InternalOrder.Promos.Count)
                    {
                        st.Append("WholeReceiptLine;Black;  Код добавляется\n");
                    }
                }
            }
            return st;
        }

        // выносим строки информации
        private System.Text.StringBuilder MakePromoInfoLines()
        {
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            for (int i = 0; i < orderNew.InternalOrder.Promos.Count; i++)
            {
                // Loyalty promos are reported by MakeCardInfoHeaderLines; a non-loyalty promo with
                // no matching QR info produces no line.
                if (!orderNew.InternalOrder.Promos[i].IsLoyalty)
                {
                    // ищем информацию qr-кода по коду акции
                    QrInfo info = orderNew.SearchQr(orderNew.InternalOrder.Promos[i].Code);
                    if (info != null)
                    {
                        // The promo index is passed so MakePromoStateLine can read that promo's
                        // items and minimum sum.
                        st.Append(MakePromoStateLine(i, info));
                    }
                }
            }
            return st;
        }

        // выносим строку состояния
        private System.Text.StringBuilder MakePromoStateLine(int i, QrInfo info)
        {
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            // Status is chosen by priority: promo items whose first entry is not -1 give
            // cancelling (Wait and Empty) or applied; else a positive MinSum is compared with the
            // order Total, e.g. MinSum 500 with Total 450 gives cannot be applied and Total 500
            // gives applying; else an Adding state or a non-empty wait gives applying, and
            // anything else gives cancelled.
            if (orderNew.InternalOrder.Promos[i].PromoItems.Count > 0 && orderNew.InternalOrder.Promos[i].PromoItems[0] != -1)
            {
                if (info.Wait && info.Empty)
                {
                    st.Append("WholeReceiptLine;Black;  Акция отменяется\n");
                }
                else
                {
                    st.Append("WholeReceiptLine;Black;  Акция применена\n");
                }
            }
            else if (orderNew.InternalOrder.Promos[i].MinSum > 0)
            {
                if (orderNew.InternalOrder.Total < orderNew.InternalOrder.Promos[i].MinSum)
                {
                    st.Append("WholeReceiptLine;Black;  Акция не может быть применена\n");
                }
                else
                {
                    st.Append("WholeReceiptLine;Black;  Акция применяется\n");
                }
            }
            else if (info.State == QrInfo.QrState.Adding || (info.Wait && !info.Empty))
            {
                st.Append("WholeReceiptLine;Black;  Акция применяется\n");
            }
            else
            {
                st.Append("WholeReceiptLine;Black;  Акция отменена\n");
            }
            return st;
        }

        // создаём строки отсканированной карты
        private System.Text.StringBuilder MakeCardInfoHeaderLines()
        {
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            for (int i = 0; i < orderNew.InternalOrder.Promos.Count; i++)
            {
                // One line per loyalty promo, so two loyalty promos print the card line twice.
                if (orderNew.InternalOrder.Promos[i].IsLoyalty)
                {
                    st.Append("WholeReceiptLine;Black;  Карта накопления отсканирована\n");
                }
            }
            return st;
        }

        // напоминание отсканировать QR-код, если в заказе нет акций
        public System.Text.StringBuilder MakeReminderLines()
        {
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            // The reminder needs the prompt setting on, no promos, subtotal state and the
            // controller not in special mode.
            if (settings.Common.QRScanningPromptEnabled && orderNew.GetPromoCount() == 0 && orderNew.State == OrderState.SubTotal && !controller.IsSpecialMode())
            {
                string message = settings.Common.QRScanningPromptMessage;
                int index = 0;
                // The message is split on the literal two-character sequence backslash and n, not
                // on a newline; e.g. Scan\nQR gives two red lines, Scan and QR, and a message
                // without it gives one line.
                int indexOfAdd = message.IndexOf("\\n", index, StringComparison.InvariantCulture);
                while (indexOfAdd != -1)
                {
                    st.Append("WholeReceiptLine;Red;" + message.Substring(index, indexOfAdd - index) + "\n");
                    index = indexOfAdd + "\\n".Length;
                    indexOfAdd = message.IndexOf("\\n", index, StringComparison.InvariantCulture);
                }
                // The text after the last separator, possibly empty, always becomes the final red
                // line.
                st.Append("WholeReceiptLine;Red;" + message.Substring(index) + "\n");
            }
            return st;
        }
    }
}
