/*
 * Renders an order held in OrderNew as receipt text: promotions first, then combos, then
 * standalone items. Each entry opens with a "ReceiptItem" marker, followed by semicolon-separated
 * lines carrying colour, quantity, name, price text and nesting level. AddItem formats one product
 * with its modifiers, packaging, sauces and red prompt lines, and those prompts also add counts to
 * orderNew.Need and orderNew.Sauces. One ReceiptProductInfo travels through every pass: when its
 * NotActive list is set, entries go into its ActiveProducts or NotActiveProducts strings instead
 * of the returned text, and MakePartlyNotAvailableReceiptLines assembles them later.
 */
using InterComponentContracts.Models;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using System;
using System.Collections.Generic;
using System.Text;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ReceiptLinesService 
{ 
    internal class ReceiptLinesMainLinesService
    {
        /// <summary>
        /// The order being rendered. Rendering reads its positions and lookups, and also writes to
        /// its Need dictionary and Sauces counter, so each render adds to them again.
        /// </summary>
        private readonly OrderNew orderNew;
        /// <summary>
        /// Supplies the size names matched in MakeSizeLine, the sauce prompt text and the name of
        /// the no-sauce modifier.
        /// </summary>
        private readonly Settings settings;
        /// <summary>
        /// Used only to record exceptions caught in AddItem.
        /// </summary>
        private readonly ILogger log;

        public ReceiptLinesMainLinesService(OrderNew orderNew,
                                            Settings settings,
                                            ILogger log)
        {
            this.orderNew = orderNew;
            this.settings = settings;
            this.log = log;
        }

        /// <summary>
        /// Concatenates the three passes in a fixed order: promotions, combos, then items. The
        /// selection refs are taken only while recProdInfo.IsFirst is true, so the earliest entry
        /// in this order that needs an addition is the one selected. additionNeed is a scratch flag
        /// shared by the combo and item passes, and every AddItem call overwrites it.
        /// </summary>
        public StringBuilder FillMainReceiptLines(ref int comboSelected,
                                                  ref int selected,
                                                  ref ReceiptProductInfo recProdInfo)
        {
            StringBuilder fillReceiptLines = new StringBuilder();
            fillReceiptLines.Append(FillPromoReceiptLines(ref comboSelected, ref selected, ref recProdInfo));
            bool additionNeed = false;
            fillReceiptLines.Append(FillComboReceiptLines(ref comboSelected, ref selected, ref recProdInfo, ref additionNeed));

            fillReceiptLines.Append(FillNormalItemsReceiptLines(ref comboSelected, ref selected,
                                                                 ref recProdInfo, ref additionNeed));
            return fillReceiptLines;
        }

        public StringBuilder FillPromoReceiptLines(ref int comboSelected,
                                                  ref int selected,
                                                  ref ReceiptProductInfo recProdInfo)
        {
            List<InternalPromoItem> internalPromos = orderNew.InternalOrder.Promos;
            // Running slot counter used to index orderNew.PromoPositions. Each promo header takes
            // one slot and each rendered item takes another, so with two promos of two items each
            // the items use slots 1, 2, 4 and 5.
            int promoItemCount = 0;
            StringBuilder fillPromoReceiptLines = new StringBuilder();
            for (int iPromo = 0; iPromo < internalPromos.Count; iPromo++)
            {
                // Promotions with no items produce no header, take no slot and add no output.
                if (orderNew.InternalOrder.IsPromoContainItems(iPromo))
                {
                    StringBuilder promoItemLines = new StringBuilder();
                    bool notActiveExist = false;
                    promoItemLines.Append("ReceiptItem" + "\n");
                    // The header is a full-width line with the promo name after two spaces; the
                    // items below it are rendered at level 2.
                    promoItemLines.Append("WholeReceiptLine;Black;  " + internalPromos[iPromo].Name + "\n");
                    promoItemCount++;

                    for (int jItem = 0; jItem < internalPromos[iPromo].PromoItems.Count; jItem++)
                    {
                        int itemId = internalPromos[iPromo].PromoItems[jItem];
                        // A value of -1 marks an empty slot in PromoItems; it is skipped and takes
                        // no PromoPositions slot.
                        if (itemId != -1)
                        {
                            promoItemLines.Append(MakePromoLine(ref comboSelected, ref selected, recProdInfo,
                                internalPromos, ref promoItemCount, iPromo, ref notActiveExist, jItem, itemId));
                        }
                    }

                    // Without a NotActive list, the promo goes to the returned text. Otherwise the
                    // whole promo, header included, goes to NotActiveProducts if any of its items
                    // is listed as not active, and to ActiveProducts if none is; nothing is
                    // returned for it in either case.
                    if (recProdInfo.NotActive == null)
                    {
                        fillPromoReceiptLines.Append(promoItemLines);
                    }
                    else if (notActiveExist)
                    {
                        recProdInfo.NotActiveProducts += promoItemLines;
                    }
                    else
                    {
                        recProdInfo.ActiveProducts += promoItemLines;
                    }
                }
            }
            return fillPromoReceiptLines;
        }

        /// <summary>
        /// Renders one promo item as its own entry, priced from the first product of the matching
        /// promo group; jItem indexes PromoItems and PromoGroups in parallel. If this is the first
        /// entry needing an addition, it selects the item's PromoPositions slot and clears the
        /// combo selection to -1.
        /// </summary>
        private StringBuilder MakePromoLine(ref int comboSelected, ref int selected, ReceiptProductInfo recProdInfo, 
            List<InternalPromoItem> internalPromos, ref int promoItemCount, int iPromo, ref bool notActiveExist, int jItem, int itemId)
        {
            StringBuilder promoMainItemLines = new StringBuilder();
            promoMainItemLines.Append("ReceiptItem" + "\n");
            bool promoAdditionNeed;
            // isPromoProduct set to true lets MakeCostPriceLine show the group price when the item
            // itself is hidden.
            promoMainItemLines.Append(
                AddItem(itemId, orderNew.FindItem(itemId), false, recProdInfo.ShowPrices, false, true,
                        internalPromos[iPromo].PromoGroups[jItem].PromoProducts[0].Price, 2, out promoAdditionNeed));

            if (promoAdditionNeed && recProdInfo.ShowSauceError && recProdInfo.IsFirst)
            {
                recProdInfo.IsFirst = false;
                comboSelected = -1;
                // This is read before the increment below, so the slot is this item's own rather
                // than the next one's.
                selected = orderNew.PromoPositions[promoItemCount];
            }

            promoItemCount = promoItemCount + 1;

            if (recProdInfo.NotActive != null && recProdInfo.NotActive.Contains(itemId))
            {
                notActiveExist = true;
            }
            return promoMainItemLines;
        }

        /// <summary>
        /// Renders each combo in ComboPositions order as one entry, either in the deleted form or
        /// with its products, and routes it between the returned text and the active or not-active
        /// lists.
        /// </summary>
        public StringBuilder FillComboReceiptLines(ref int comboSelected,
                                                   ref int selected, ref ReceiptProductInfo recProdInfo,
                                                   ref bool additionNeed)
        {
            StringBuilder comboReceiptLines = new StringBuilder();
            for (int i = 0; i < orderNew.ComboPositions.Length; i++)
            {
                StringBuilder comboItemLines = new StringBuilder();
                bool notActiveExist = false;

                // A combo whose own Delete flag is set produces an empty entry with no marker and
                // no product lines.
                bool isCombaDeleted = orderNew.FindCombo(orderNew.ComboPositions[i]).Delete;
                if (!isCombaDeleted)
                {
                    comboItemLines.Append("ReceiptItem" + "\n");
                    // Combos reported by IsComboDeleted are still shown, but under a "Deleted"
                    // marker with zero quantities and no prices.
                    if (orderNew.IsComboDeleted(orderNew.ComboPositions[i]))
                    {
                        comboItemLines.Append(MakeComboDeletedLines(ref additionNeed, i));
                    }
                    else
                    {
                        comboItemLines.Append(MakeComboNormalLines(ref comboSelected, ref selected, ref recProdInfo,
                            ref additionNeed, i, ref notActiveExist));
                    }
                }

                // A Delete-flagged combo always contributes its empty entry here rather than to
                // ActiveProducts or NotActiveProducts. All other combos go to NotActiveProducts if
                // any product is not active, otherwise to ActiveProducts, whenever a NotActive
                // list exists.
                if (recProdInfo.NotActive == null || isCombaDeleted)
                {
                    comboReceiptLines.Append(comboItemLines);
                }
                else if (notActiveExist)
                {
                    recProdInfo.NotActiveProducts += comboItemLines;
                }
                else
                {
                    recProdInfo.ActiveProducts += comboItemLines;
                }
            }
            return comboReceiptLines;
        }

        /// <summary>
        /// Lists the combo's products under a "Deleted" marker, walking the group indices GetGroups
        /// returns for the combo's old size. Index 0 is rendered at level 1 and every other index
        /// at level 2, with deleted set so quantities print as 0 and no price appears.
        /// </summary>
        private StringBuilder MakeComboDeletedLines(ref bool additionNeed, int i)
        {
            StringBuilder comboDeletedLines = new StringBuilder();
            comboDeletedLines.Append("Deleted" + "\n");
            InternalComboItem comboItem = orderNew.FindCombo(orderNew.ComboPositions[i]);
            foreach (int j in comboItem.GetGroups(orderNew.GetOldComboSize(comboItem)))
            {
                int itemId = comboItem.ComboItems[j];
                // -1 marks an empty group slot, which is skipped.
                if (itemId != -1)
                {
                    if (j == 0)
                    {
                        comboDeletedLines.Append(AddItem(itemId, orderNew.FindItem(itemId), true, false, false, false, 0, 1, out additionNeed));
                    }
                    else
                    {
                        comboDeletedLines.Append(AddItem(itemId, orderNew.FindItem(itemId), true, false, false, false, 0, 2, out additionNeed));
                    }
                }
            }
            return comboDeletedLines;
        }

        /// <summary>
        /// Uses the same traversal as the deleted form, but with live quantities and prices. The
        /// product at index 0 is flagged as the combo main product and receives comboCost, the
        /// combo price times its amount: for example, Price 25000 and Amount 2 give 50000, passed
        /// to ToPriceText as 500 when that product is hidden.
        /// </summary>
        private StringBuilder MakeComboNormalLines(ref int comboSelected, ref int selected,
            ref ReceiptProductInfo recProdInfo, ref bool additionNeed, int i, ref bool notActiveExist)
        {
            StringBuilder comboNormalLines = new StringBuilder();
            InternalComboItem comboItem = orderNew.FindCombo(orderNew.ComboPositions[i]);
            foreach (int j in comboItem.GetGroups(orderNew.GetOldComboSize(comboItem)))
            {
                int itemId = comboItem.ComboItems[j];
                if (itemId != -1)
                {
                    if (j == 0)
                    {
                        comboNormalLines.Append(
                            AddItem(itemId, orderNew.FindItem(itemId), false, recProdInfo.ShowPrices, j == 0, false,
                                    comboItem.Price * comboItem.Amount, 1, out additionNeed));
                    }
                    else
                    {
                        comboNormalLines.Append(
                            AddItem(itemId, orderNew.FindItem(itemId), false, recProdInfo.ShowPrices, j == 0, false,
                                    comboItem.Price * comboItem.Amount, 2, out additionNeed));
                    }

                    // This is checked after each product, so the first product needing an addition
                    // selects the combo; selecting a combo clears the item selection to -1.
                    if (additionNeed && recProdInfo.ShowSauceError && recProdInfo.IsFirst)
                    {
                        recProdInfo.IsFirst = false;
                        comboSelected = orderNew.ComboPositions[i];
                        selected = -1;
                    }

                    // A single not-active product marks the whole combo.
                    if (recProdInfo.NotActive != null && recProdInfo.NotActive.Contains(itemId))
                    {
                        notActiveExist = true;
                    }
                }
            }
            return comboNormalLines;
        }

        /// <summary>
        /// Renders each standalone item in ItemPositions order as its own entry and routes it like
        /// the other passes, except that deleted items always stay in the returned text.
        /// </summary>
        public StringBuilder FillNormalItemsReceiptLines(ref int comboSelected,
                                                         ref int selected, ref ReceiptProductInfo recProdInfo,
                                                         ref bool additionNeed)
        {
            StringBuilder normalItemsReceiptLines = new StringBuilder();
            for (int i = 0; i < orderNew.ItemPositions.Length; i++)
            {
                StringBuilder normalItemLines = new StringBuilder();
                bool notActiveExist = false;
                normalItemLines.Append("ReceiptItem" + "\n");
                bool isDeleted = orderNew.IsDeleted(orderNew.ItemPositions[i]);
                if (isDeleted)
                {
                    normalItemLines.Append(MakeDeletedLine(i, ref additionNeed));
                }
                else
                {
                    normalItemLines.Append(MakeNormalLine(ref comboSelected, ref selected, recProdInfo, i, ref additionNeed, ref notActiveExist));
                }

                if (recProdInfo.NotActive == null || isDeleted)
                {
                    normalItemsReceiptLines.Append(normalItemLines);
                    // A "Line" separator goes after an item in the returned text whenever the next
                    // position's ParentFastCode differs, and never after the last item. Groups
                    // stay contiguous only when positions are ordered by ParentFastCode, as
                    // SortReceiptItems does.
                    if (i < orderNew.ItemPositions.Length - 1)
                    {
                        if (orderNew.FindItem(orderNew.ItemPositions[i]).ParentFastCode != orderNew.FindItem(orderNew.ItemPositions[i + 1]).ParentFastCode)
                        {
                            normalItemsReceiptLines.Append("Line" + "\n");
                        }
                    }
                }
                else if (notActiveExist)
                {
                    recProdInfo.NotActiveProducts += normalItemLines;
                }
                else
                {
                    recProdInfo.ActiveProducts += normalItemLines;
                }
            }
            return normalItemsReceiptLines;
        }

        /// <summary>
        /// Renders a standalone item at level 1 with no combo price. The first such item needing an
        /// addition is selected by its item position, and the combo selection is cleared to -1.
        /// </summary>
        private StringBuilder MakeNormalLine(ref int comboSelected, ref int selected, ReceiptProductInfo recProdInfo,
            int i, ref bool additionNeed, ref bool notActiveExist)
        {
            StringBuilder normalLine = new StringBuilder();
            normalLine.Append(
                AddItem(orderNew.ItemPositions[i], orderNew.FindItem(orderNew.ItemPositions[i]), false,
                        recProdInfo.ShowPrices, false, false, 0, 1, out additionNeed));
            if (additionNeed && recProdInfo.ShowSauceError && recProdInfo.IsFirst)
            {
                recProdInfo.IsFirst = false;
                comboSelected = -1;
                selected = orderNew.ItemPositions[i];
            }
            if (recProdInfo.NotActive != null && recProdInfo.NotActive.Contains(orderNew.ItemPositions[i]))
            {
                notActiveExist = true;
            }
            return normalLine;
        }

        /// <summary>
        /// A deleted item is written under a "Deleted" marker with quantity 0 and no price.
        /// </summary>
        private StringBuilder MakeDeletedLine(int i, ref bool additionNeed)
        {
            StringBuilder deletedLine = new StringBuilder();
            deletedLine.Append("Deleted" + "\n");
            deletedLine.Append(AddItem(orderNew.ItemPositions[i], orderNew.FindItem(orderNew.ItemPositions[i]),
                                        true, false, false, false, 0, 1, out additionNeed));
            return deletedLine;
        }

        /// <summary>
        /// Builds the receipt shown when some products are unavailable: a two-line notice and a
        /// blank line, a titled section holding NotActiveProducts, another blank line, and a titled
        /// section holding ActiveProducts. Both strings are filled only by Fill passes run with a
        /// non-null NotActive list.
        /// </summary>
        public StringBuilder MakePartlyNotAvailableReceiptLines(ReceiptProductInfo recProdInfo)
        {
            StringBuilder partlyNotAvailReceiptLines = new StringBuilder();
            partlyNotAvailReceiptLines.Append("ReceiptItem" + "\n");
            partlyNotAvailReceiptLines.Append("WholeReceiptLine;Black;Некоторые наименования" + "\n");
            partlyNotAvailReceiptLines.Append("WholeReceiptLine;Black;из заказа недоступны" + "\n");
            partlyNotAvailReceiptLines.Append("WholeReceiptLine;Black;" + "\n");
            partlyNotAvailReceiptLines.Append("ReceiptItem" + "\n");
            partlyNotAvailReceiptLines.Append("WholeReceiptLine;Black;Неактивные наименования" + "\n");
            partlyNotAvailReceiptLines.Append(recProdInfo.NotActiveProducts);
            partlyNotAvailReceiptLines.Append("ReceiptItem" + "\n");
            partlyNotAvailReceiptLines.Append("WholeReceiptLine;Black;" + "\n");
            partlyNotAvailReceiptLines.Append("ReceiptItem" + "\n");
            partlyNotAvailReceiptLines.Append("WholeReceiptLine;Black;Активные наименования" + "\n");
            partlyNotAvailReceiptLines.Append(recProdInfo.ActiveProducts);
            return partlyNotAvailReceiptLines;
        }

        /// <summary>
        /// Formats one product as "NormalReceiptLine;Black;quantity;NAME SIZE;price;level",
        /// followed by nested lines at level + 1. These cover changed components, changed modifiers
        /// from the first three Other lists, packaging, a sauce prompt and the sauces. additionNeed
        /// starts false and turns true when a prompt is written for a live item.
        /// </summary>
        public StringBuilder AddItem(int orderPos, InternalItem itm, bool deleted, bool showPrices,
                                     bool isComboMainProduct, bool isPromoProduct, int comboCost, int level,
                                     out bool additionNeed)
        {
            StringBuilder addItem = new StringBuilder();
            additionNeed = false;
            try
            {
                // An item with unfilled choices is represented only by the red choice prompt; no
                // product line, modifiers, packaging or sauces are written for it.
                if (itm.CurrentChoose < itm.MaxChoose)
                {
                    addItem.Append(MakeComboSuggestionLine(itm, deleted, level, ref additionNeed));
                }
                else
                {
                    addItem.Append("NormalReceiptLine;Black;");

                    addItem.Append(MakeAmountNameSizeLine(itm, deleted));

                    addItem.Append(MakeCostPriceLine(itm, deleted, showPrices, isComboMainProduct,
                                                                    isPromoProduct, comboCost));
                    addItem.Append(";" + level + "\n");

                    addItem.Append(AddModifiers(itm.Components, showPrices, level + 1));

                    // Exactly the first three entries of Other are rendered, so Other must hold at
                    // least three lists.
                    for (int i = 0; i < 3; i++)
                    {
                        addItem.Append(AddModifiers(itm.Other[i], showPrices, level + 1));
                    }

                    addItem.Append(AddPackageTray(itm.PackageTray, level + 1));

                    // The shortfall max - current drives both the red sauce prompt and, as
                    // skipAmount, the quantity shown for the no-sauce entry in AddSauces.
                    int current = itm.CurrentSauces;
                    int max = itm.MaxSauces;
                    addItem.Append(MakeSauceSuggestionLine(orderPos, itm, level, ref additionNeed, current, max));

                    addItem.Append(AddSauces(itm.Amount, max - current, itm.Sauces, showPrices, level + 1));
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "Не удалось отобразить объект InternalItem в строку.");
            }
            return addItem;
        }

        /// <summary>
        /// When an item lacks sauces and its position is not deleted, writes a red prompt one level
        /// below the item and raises additionNeed. The prompt's quantity is the item amount times
        /// the shortfall: for example, Amount 2 with 1 of 3 sauces chosen gives 4.
        /// </summary>
        private string MakeSauceSuggestionLine(int orderPos, InternalItem itm, int level,
            ref bool additionNeed, int current, int max)
        {
            string comboItemLines = string.Empty;
            if (max - current > 0 && !orderNew.IsDeleted(orderPos))
            {
                comboItemLines += "NormalReceiptLine;Red;" + (itm.Amount * (max - current)) + ";" +
                                  settings.Common.NeedSauce + ";;" + (level + 1) + "\n";
                // Nothing here resets this counter, so every render of the same order adds its
                // missing sauces again.
                orderNew.Sauces += itm.Amount * (max - current);
                additionNeed = true;
            }
            return comboItemLines;
        }

        /// <summary>
        /// Produces "quantity;NAME SIZE;", using quantity 0 for deleted items and adding the size
        /// suffix only when Size is non-empty.
        /// </summary>
        private StringBuilder MakeAmountNameSizeLine(InternalItem itm, bool deleted)
        {
            StringBuilder amountName = new StringBuilder();
            if (!deleted)
            {
                amountName.Append(itm.Amount.ToString());
            }
            else
            {
                amountName.Append("0");
            }
            amountName.Append(";");
            amountName.Append(itm.Name.ToUpper());
            if (!string.IsNullOrEmpty(itm.Size))
            {
                amountName.Append(MakeSizeLine(itm));
            }
            amountName.Append(";");
            return amountName;
        }

        /// <summary>
        /// Because &amp; binds tighter than &amp;&amp;, both tests read (!deleted &amp; showPrices)
        /// &amp;&amp; .... A visible item shows its own Cost, a hidden combo main or promo product
        /// shows comboCost, and every other case leaves the price field empty. Costs are in
        /// hundredths, so 15000 reaches ToPriceText as 150.
        /// </summary>
        private string MakeCostPriceLine(InternalItem itm, bool deleted, bool showPrices,
                                                          bool isComboMainProduct, bool isPromoProduct, int comboCost)
        {
            string costPriceLine = string.Empty;
            if (!deleted & showPrices && !itm.Hidden)
            {
                costPriceLine += ((decimal)itm.Cost / 100).ToPriceText(false);
            }
            else if (!deleted & showPrices && isComboMainProduct | isPromoProduct)
            {
                costPriceLine += ((decimal)comboCost / 100).ToPriceText(false);
            }
            return costPriceLine;
        }

        /// <summary>
        /// Maps the configured size names to short labels after a space; a size matching none of
        /// them yields just the space.
        /// </summary>
        private string MakeSizeLine(InternalItem itm)
        {
            string sizeLine = " ";
            if (itm.Size == settings.Size.Small)
            {
                sizeLine += "МАЛ";
            }
            else if (itm.Size == settings.Size.Middle)
            {
                sizeLine += "СР";
            }
            else if (itm.Size == settings.Size.Big)
            {
                sizeLine += "БОЛ";
            }

            return sizeLine;
        }

        /// <summary>
        /// Writes a red prompt at the item's own level, with quantity equal to the amount times the
        /// missing choices. For a live item, the same count is added to orderNew.Need under
        /// ChooseName: for example, an existing 1 plus Amount 2 with MaxChoose 1 and CurrentChoose
        /// 0 gives 3.
        /// </summary>
        private string MakeComboSuggestionLine(InternalItem itm, bool deleted, int level, ref bool additionNeed)
        {
            string comboSuggestionLine = "NormalReceiptLine;Red;" +
                                         (itm.Amount * (itm.MaxChoose - itm.CurrentChoose)) + ";" +
                                         itm.ChooseName + " в Комбо?" + ";;" + level + "\n";
            if (!deleted)
            {
                int needAmount;
                if (!orderNew.Need.TryGetValue(itm.ChooseName, out needAmount))
                {
                    needAmount = 0;
                }

                needAmount = needAmount + itm.Amount * (itm.MaxChoose - itm.CurrentChoose);
                // Remove then Add replaces the stored total; Add alone would throw on an existing
                // key.
                orderNew.Need.Remove(itm.ChooseName);
                orderNew.Need.Add(itm.ChooseName, needAmount);

                additionNeed = true;
            }
            return comboSuggestionLine;
        }

        /// <summary>
        /// Writes a line only for modifiers whose amount differs from the default, so unchanged
        /// ones produce nothing. A price appears only when Cost is positive and prices are shown.
        /// </summary>
        private StringBuilder AddModifiers(List<InternalModificator> grp, bool showPrices, int level)
        {
            StringBuilder addModifiers = new StringBuilder();
            foreach (InternalModificator part in grp)
            {
                bool isLess = part.Amount < part.DefaultAmount;
                bool isGreater = part.Amount > part.DefaultAmount;
                int delta = Math.Abs(part.Amount - part.DefaultAmount);

                bool withoutLine = isLess && !(delta < 1);
                bool plusLine = isGreater && delta > 0;
                bool isPrice = part.Cost > 0 & showPrices;

                if (withoutLine | plusLine)
                {
                    addModifiers.Append(AddWithWithoutModifiers(level, part, withoutLine, plusLine, isPrice));
                }
            }
            return addModifiers;
        }

        /// <summary>
        /// The quantity column stays empty, and the name column starts with "*" plus a removed or
        /// added count: DefaultAmount 1 with Amount 3 prints "ДОБ 2" before the name. Callers pass
        /// withoutLine and plusLine as isLess and isGreater.
        /// </summary>
        private StringBuilder AddWithWithoutModifiers(int level, InternalModificator part, bool isLess, bool isGreater, bool isPrice)
        {
            StringBuilder lineWithWithoutModifiers = new StringBuilder();
            lineWithWithoutModifiers.Append("NormalReceiptLine;Black;;*");
            if (isLess)
            {
                lineWithWithoutModifiers.Append("БЕЗ " + (part.DefaultAmount - part.Amount) + " ");
            }
            else if (isGreater)
            {
                lineWithWithoutModifiers.Append("ДОБ " + (part.Amount - part.DefaultAmount) + " ");
            }

            lineWithWithoutModifiers.Append(part.Name.ToUpper() + ";");
            if (isPrice)
            {
                lineWithWithoutModifiers.Append(((decimal)part.Cost / 100).ToPriceText(false));
            }
            lineWithWithoutModifiers.Append(";" + level + "\n");
            return lineWithWithoutModifiers;
        }

        /// <summary>
        /// Any value other than Package or Tray adds no line.
        /// </summary>
        private string AddPackageTray(PackageTrayType packageTray, int level)
        {
            string packageTrayLine = string.Empty;
            if (packageTray == PackageTrayType.Package)
            {
                packageTrayLine = "NormalReceiptLine;Black;;*В ПАКЕТ;;" + level + "\n";
            }
            else if (packageTray == PackageTrayType.Tray)
            {
                packageTrayLine = "NormalReceiptLine;Black;;*НА ПОДНОС;;" + level + "\n";
            }
            return packageTrayLine;
        }

        /// <summary>
        /// Lists sauces with quantities multiplied by the item amount. The configured no-sauce
        /// entry, matched case-insensitively, is printed reduced by skipAmount: item amount 2,
        /// Amount 3 and skipAmount 1 print 4.
        /// </summary>
        private string AddSauces(int itemAmount, int skipAmount, List<InternalModificator> sauces,
            bool showPrices, int level)
        {
            StringBuilder addSauces = new StringBuilder();
            foreach (InternalModificator sauce in sauces)
            {
                bool isPrice = sauce.Cost > 0 & showPrices;

                // && binds tighter than ||, so an ordinary sauce is listed when its Amount is
                // positive, and the no-sauce entry only when its Amount exceeds skipAmount.
                if (sauce.Name.ToUpper() != settings.Modifiers.WithoutSauceName.ToUpper() && sauce.Amount > 0 ||
                    sauce.Amount - skipAmount > 0)
                {
                    StringBuilder saucesLines = new StringBuilder();
                    saucesLines.Append("NormalReceiptLine;Black;");

                    if (sauce.Name.ToUpper() != settings.Modifiers.WithoutSauceName.ToUpper())
                    {
                        saucesLines.Append(itemAmount * sauce.Amount + ";");
                    }
                    else
                    {
                        saucesLines.Append(itemAmount * (sauce.Amount - skipAmount) + ";");
                    }

                    saucesLines.Append(sauce.Name.ToUpper() + ";");

                    if (isPrice)
                    {
                        saucesLines.Append(((decimal)sauce.Cost / 100).ToPriceText(false));
                    }
                    saucesLines.Append(";" + level + "\n");

                    addSauces.Append(saucesLines);
                }
            }
            return addSauces.ToString();
        }
    }    
}
