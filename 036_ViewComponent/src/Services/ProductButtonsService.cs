/*
 * Works out a price string, an active flag and codes for each product button on a main window,
 * then hides or disables buttons that are inactive or lack a matching stop-list product. The
 * constructor fixes the price context once: size portion, delivery mode, outsource screen, allowed
 * combo lists, and the "btn" elements of the loaded code XML wrapped for FindPrice.
 * GetPricesAndActives fills fixed arrays of 90 block slots and 10 above slots. HideInactiveButtons
 * and BlockInactiveButtons take those same arrays, so GetPricesAndActives has to run first. Both
 * of those methods combine the active flag with IsButtonProductExists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using InterComponentContracts.Dto.Order;
using ViewComponent.Input.SimpleNonState;

namespace ViewComponent.Services
{
    /// <summary>
    /// Сервис работы с кнопками продуктов: загрузка, обновление цен, управление доступностью
    /// </summary>
    internal class ProductButtonsService
    {
        /// <summary>
        /// Passed to FindPrice and also turned into a product size string when stop-list items are
        /// matched.
        /// </summary>
        private readonly string sizePortion;
        private readonly Settings settings;
        private readonly bool isDeliveryMode;
        private readonly Dictionary<PriceCategory, string> allowedPriceCategoriesCombosLists;
        private readonly string allowedStopListCombosList;
        /// <summary>
        /// The "btn" children of the loaded code XML, captured once at construction; later changes
        /// to that XML are not seen.
        /// </summary>
        private readonly XElement[] xmlButtons;
        /// <summary>
        /// True only when the screen name exactly equals "ОбедСоСкидкой". It is passed to FindPrice
        /// and selects the OutsourceDiscount combo category.
        /// </summary>
        private readonly bool isOutsource;
        private readonly FindPrice findPrice;
        private readonly ILogger log;

        public ProductButtonsService(
            XElement loadedCodes,
            string screenName,
            ProductDto[] productDtos,
            string sizePortion,
            Settings settings,
            bool isDeliveryMode,
            Dictionary<PriceCategory, string> allowedPriceCategoriesCombosLists,
            string allowedStopListCombosList,
            ILogger log)
        {
            this.sizePortion = sizePortion;
            this.settings = settings;
            this.isDeliveryMode = isDeliveryMode;
            this.allowedPriceCategoriesCombosLists = allowedPriceCategoriesCombosLists;
            this.allowedStopListCombosList = allowedStopListCombosList;
            // Only log is checked for null; a null loadedCodes fails below when Elements is
            // called.
            this.log = log ?? throw new ArgumentNullException(nameof(log));

            // One FindPrice instance serves every button lookup of this service.
            findPrice = new FindPrice(settings, productDtos);
            xmlButtons = loadedCodes.Elements("btn").ToArray();
            isOutsource = screenName == "ОбедСоСкидкой";
        }

        /// <summary>
        /// Загружает цены и активность кнопок
        /// </summary>
        public void GetPricesAndActives(
            NormalWindow windowMain,
            List<KeyValuePair<string, string>> additionalCodes,
            out string[] blockPrices,
            out string[] abovePrices,
            out bool[] blockActive,
            out bool[] aboveActive,
            out string[] blockCodes,
            out string[] aboveCodes)
        {
            // Slot counts are fixed at 90 block and 10 above; slots beyond the real button count
            // keep a null price, a null code and false.
            blockPrices = new string[90];
            blockActive = new bool[90];
            blockCodes = new string[90];
            aboveCodes = new string[10];
            abovePrices = new string[10];
            aboveActive = new bool[10];

            // If Block is null, the lifted comparison with a null count is false, so the loop is
            // skipped and every block slot stays inactive.
            for (int i = 0; i < windowMain.Block?.Buttons.Count; i++)
            {
                // Each button is priced by its FullName with the same context, and the out results
                // are stored at the button's index.
                string ret = findPrice.GetPriceString(windowMain.Block.Buttons[i].FullName, xmlButtons, isOutsource,
                    sizePortion, isDeliveryMode, out var ok, allowedPriceCategoriesCombosLists, allowedStopListCombosList, out var codes, additionalCodes);
                blockPrices[i] = ret;
                blockActive[i] = ok;
                blockCodes[i] = codes;
            }

            // The above row is processed only when it is a Buttons10; otherwise the above arrays
            // stay all false.
            if (windowMain.Above is Buttons10 above)
            {
                for (int i = 0; i < above.Buttons.Count; i++)
                {
                    string ret = findPrice.GetPriceString(above.Buttons[i].FullName, xmlButtons, isOutsource,
                        sizePortion, isDeliveryMode, out var ok, allowedPriceCategoriesCombosLists, allowedStopListCombosList, out var codes, additionalCodes);
                    abovePrices[i] = ret;
                    aboveActive[i] = ok;
                    aboveCodes[i] = codes;
                }
            }
        }

        /// <summary>
        /// Скрывает неактивные кнопки по двойному условию (активность и наличие в стоп-листе)
        /// </summary>
        public void HideInactiveButtons(
            NormalWindow windowMain,
            bool[] blockActive,
            bool[] aboveActive,
            List<Entities.DirtyModels.StopListItem> stopListItems)
        {
            // Walks all 90 slots, so Block must hold at least 90 buttons. A button is hidden when
            // it is inactive or its product check fails.
            for (int i = 0; i < 90; i++)
            {
                if (!blockActive[i] || !IsButtonProductExists(windowMain.Block.Buttons[i].FullName, stopListItems))
                {
                    // Hiding here means blanking the button's Id; the button stays enabled and
                    // keeps its price.
                    windowMain.Block.Buttons[i].Id = string.Empty;
                }
            }

            // The check reads through windowMain.Above and the write goes through the same object
            // cast as above.
            if (windowMain.Above is Buttons10 above)
            {
                for (int i = 0; i < 10; i++)
                {
                    if (!aboveActive[i] || !IsButtonProductExists(windowMain.Above.Buttons[i].FullName, stopListItems))
                    {
                        above.Buttons[i].Id = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Блокирует неактивные кнопки по двойному условию (активность и наличие в стоп-листе)
        /// </summary>
        public void BlockInactiveButtons(
            NormalWindow windowMain,
            bool[] blockActive,
            bool[] aboveActive,
            List<Entities.DirtyModels.StopListItem> stopListItems)
        {
            // Same condition as HideInactiveButtons, but the button keeps its Id and is disabled
            // instead.
            for (int i = 0; i < 90; i++)
            {
                if (!blockActive[i] || !IsButtonProductExists(windowMain.Block.Buttons[i].FullName, stopListItems))
                {
                    // The price is blanked only when a Prices list exists and has an entry at this
                    // index.
                    if (windowMain.Block.Prices != null && i < windowMain.Block.Prices.Count)
                    {
                        windowMain.Block.Prices[i] = string.Empty;
                    }
                    windowMain.Block.Buttons[i].IsEnabled = false;
                    // The button's Id is passed to GridHelper.RemoveName after the button is
                    // disabled.
                    GridHelper.RemoveName(windowMain.Block.Buttons[i].Id);
                }
            }

            if (windowMain.Above is Buttons10 above)
            {
                for (int i = 0; i < 10; i++)
                {
                    if (!aboveActive[i] || !IsButtonProductExists(windowMain.Above.Buttons[i].FullName, stopListItems))
                    {
                        if (above.Prices != null && i < above.Prices.Count)
                        {
                            above.Prices[i] = string.Empty;
                        }
                        above.Buttons[i].IsEnabled = false;
                        GridHelper.RemoveName(windowMain.Above.Buttons[i].Id);
                    }
                }
            }
        }

        /// <summary>
        /// Проверяет, одинаковы ли размеры (с учетом null/empty)
        /// </summary>
        private bool IsSameSize(string size1, string size2)
        {
            // Treats null and empty as equal: (null, "") is true, ("L", "L") is true, and (null,
            // "L") is false.
            return (string.IsNullOrEmpty(size1) && string.IsNullOrEmpty(size2)) || size1 == size2;
        }

        /// <summary>
        /// Проверяет наличие продукта кнопки в стоп-листе (продукт считается отсутствующим, если его нет среди активных продуктов)
        /// </summary>
        private bool IsButtonProductExists(string buttonName, List<Entities.DirtyModels.StopListItem> stopListItems)
        {
            // Returns true, not hidden, when the name is empty, the stop list is null, or no
            // matching btn element with a code child exists; only an explicit failed match returns
            // false.
            if (!string.IsNullOrEmpty(buttonName) && stopListItems != null)
            {
                string size = SizePortionToProductSize.GetSizeString(sizePortion, settings);
                // Uses the first btn whose name attribute equals the button name, then its code
                // child.
                var buttonCode = xmlButtons.FirstOrDefault(a => a.Attribute("name")?.Value == buttonName)
                    ?.Element("code");

                if (buttonCode != null)
                {
                    string buttonSize = buttonCode.Attribute("size")?.Value ?? string.Empty;
                    //if this is product while combo then check all combo's allowed prices categorys
                    if (buttonCode.Attribute("isCombo")?.Value != "1")
                    {
                        // A non-combo exists if a stop-list item has the code as its Number and
                        // its Size matches either the current portion size (when non-empty) or the
                        // button's own size. Example: code "123", portion size "L", button size
                        // "". Item {Number "123", Size "L"} matches via the first clause, and
                        // {Number "123", Size null} matches via the second.
                        if (!stopListItems
                                .Where(x => x.Number == buttonCode.Value)
                                .Where(x => (!string.IsNullOrEmpty(size) && IsSameSize(x.Size, size)) || IsSameSize(x.Size, buttonSize))
                                .Any())
                        {
                            log.Debug("Кнопка {0} скрыта, так как продукта нет среди активных продуктов в системе.", buttonName);
                            return false;
                        }
                    }
                    else
                    {
                        // Outsource takes priority over delivery, so an outsource screen in
                        // delivery mode still uses OutsourceDiscount.
                        PriceCategory priceCategory = isOutsource ? PriceCategory.OutsourceDiscount :
                                       isDeliveryMode ? PriceCategory.Delivery : PriceCategory.Default;
                        // Combos ignore the stop list; the result is a substring test of the code
                        // against the category's list string. A category missing from the
                        // dictionary throws KeyNotFoundException.
                        return this.allowedPriceCategoriesCombosLists[priceCategory].Contains(buttonCode.Value);
                    }
                }
            }

            return true;
        }
    }
}
