/*
 * Checks orders, single products and their modifiers against a stop list, returning true when
 * nothing is blocked. Products match on both number and size, modifiers on number alone.
 * CheckOrder walks promo, combo and standalone item positions and collects the ids of blocked
 * items. The Additional and Combo methods instead build readable names of blocked goods, treating
 * modifiers above their default amount apart from default ones.
 */
using InterComponentContracts.Dto.Order;
using InterComponentContracts.Models;
using System.Collections.Generic;

namespace BusinessLogicComponent.Controller
{
    public class StopListChecks
    {
        /// <summary>
        /// The constructor keeps the caller's list reference, so every check reads its current
        /// contents.
        /// </summary>
        private readonly List<StoppedProductAndSizeDto> stopList;

        public StopListChecks(List<StoppedProductAndSizeDto> list)
        {
            stopList = list;
        }

        /// <summary>
        /// A stop size that is null or whitespace compares as empty, so it matches only an item
        /// size of exactly ""; such an entry matches size "" but not null or "M".
        /// </summary>
        private bool CheckProductAndSize(StoppedProductAndSizeDto prodWithSize, string itemArticle, string itemSize)
        {
            string prodWithSizeSize = string.Empty;
            if (!string.IsNullOrWhiteSpace(prodWithSize.StopedProductSizeName))
            {
                prodWithSizeSize = prodWithSize.StopedProductSizeName;
            }
            return (itemArticle == prodWithSize.Product.Number && itemSize == prodWithSizeSize);
        }

        /// <summary>
        /// False when any stop entry carries this number, whatever its size.
        /// </summary>
        private bool CheckModifier(string modifierArticle)
        {
            bool result = true;
            int id = 0;
            while (id < stopList.Count && modifierArticle != stopList[id].Product.Number)
            {
                id++;
            }
            if (id < stopList.Count) { result = false; }
            return result;
        }

        /// <summary>
        /// Only modifiers with a positive Amount are tested; the loop stops at the first blocked
        /// one.
        /// </summary>
        private bool CheckModifierGroup(List<InternalModificator> modifierGroup)
        {
            bool result = true;
            for (int i = 0; i < modifierGroup.Count && result; i++)
            {
                if (modifierGroup[i].Amount > 0)
                {
                    if (!CheckModifier(modifierGroup[i].Article)) { result = false; }
                }
            }
            return result;
        }

        /// <summary>
        /// Tests only parts with a positive DefaultAmount; a part whose article is listed in
        /// forbiddenModifiers skips the stop test, and a null array exempts none.
        /// </summary>
        private bool CheckProductModificatorsGroup(GroupModifierDto group, string[] forbiddenModifiers = null)
        {
            bool result = true;
            for (int i = 0; i < group.Parts.Count && result; i++)
            {
                if (group.Parts[i].DefaultAmount > 0)
                {
                    bool allowedModifier = false;
                    if (forbiddenModifiers != null)
                    {
                        int id = 0;
                        while (id < forbiddenModifiers.Length && group.Parts[i].Article != forbiddenModifiers[id])
                        {
                            id++;
                        }
                        if(id < forbiddenModifiers.Length) { allowedModifier = true; }
                    }
                    if (!allowedModifier && !CheckModifier(group.Parts[i].Article)) { result = false; }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks Components and the three Other groups without stopping early; Other must hold at
        /// least three groups. Sauces are not checked here.
        /// </summary>
        private bool CheckModificators(InternalItem item)
        {
            bool result = true;
            if (!CheckModifierGroup(item.Components)) { result = false; }
            for (int i = 0; i < 3; i++)
            {
                if (!CheckModifierGroup(item.Other[i])) { result = false; }
            }
            return result;
        }

        /// <summary>
        /// True only if the scan reaches the end without a failing group, so an empty list passes.
        /// </summary>
        public bool CheckProductModificators(List<GroupModifierDto> groupModifiers, string[] forbiddenModifiers = null)
        {
            int id = 0;
            while (id < groupModifiers.Count && CheckProductModificatorsGroup(groupModifiers[id], forbiddenModifiers))
            {
                id++;
            }
            return (id == groupModifiers.Count);
        }

        /// <summary>
        /// Modifiers are checked only if the product itself passed; on failure productId goes into
        /// the notActive list shared by one CheckOrder call.
        /// </summary>
        private bool CheckProduct(OrderNew order, int productId, ref List<int> notActive)
        {
            bool result = true;
            var item = order.FindItem(productId);
            int i = 0;
            // Проверяем по номеру и размеру
            while (i < stopList.Count && !CheckProductAndSize(stopList[i], item.Article, item.Size)) 
            { 
                i++;
            }
            if (i < stopList.Count) { result = false; }
            // Проверяем по номерам модификаторов
            if (result && !CheckModificators(item)) { result = false; }
            if (!result)
            {
                notActive.Add(productId);
            }
            return result;
        }

        /// <summary>
        /// Slots holding -1 are empty. No early stop, so every blocked item of the promo is
        /// recorded.
        /// </summary>
        private bool CheckPromo(OrderNew order, int promoId, ref List<int> notActive)
        {
            bool result = true;
            for (int i = 0; i < order.InternalOrder.Promos[promoId].PromoItems.Count; i++)
            {
                if (order.InternalOrder.Promos[promoId].PromoItems[i] != -1
                     && !CheckProduct(order, order.InternalOrder.Promos[promoId].PromoItems[i], ref notActive)) 
                { 
                    result = false;
                }
            }
            return result;
        }

        private bool CheckCombo(OrderNew order, int comboId, ref List<int> notActive)
        {
            bool result = true;
            for (int i = 0; i < order.FindCombo(comboId).ComboItems.Count; i++)
            {
                if (order.FindCombo(comboId).ComboItems[i] != -1
                     && !CheckProduct(order, order.FindCombo(comboId).ComboItems[i], ref notActive))
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Positions form one flat range, promos then combos then items, with actPos rebased into
        /// its array. With 2 promos, 3 combos and 4 items, orderPoz 4 is combo index 2 and orderPoz
        /// 5 is item index 0. Negative promo positions and deleted combos or items are skipped;
        /// every position is visited.
        /// </summary>
        public bool CheckOrder(OrderNew order, out List<int> notActive)
        {
            bool result = true;
            int orderPoz = 0;
            notActive = new List<int>();
            bool flag = false;

            while(orderPoz < 
                order.PromoPositions.Length + 
                order.ComboPositions.Length + 
                order.ItemPositions.Length 
                && !flag)
            {
                int actPos = orderPoz;

                if (actPos < order.PromoPositions.Length)
                {
                    if (order.PromoPositions[actPos] >= 0 && !CheckPromo(order, order.PromoPositions[actPos], ref notActive)) 
                    {
                        result = false;
                    }
                    
                }
                else if (actPos - order.PromoPositions.Length < order.ComboPositions.Length)
                {
                    actPos -= order.PromoPositions.Length;

                    if (!order.IsComboDeleted(order.ComboPositions[actPos]) && !CheckCombo(order, order.ComboPositions[actPos], ref notActive))
                    {
                        result = false;
                    }
                } else
                {
                    actPos -= order.PromoPositions.Length + order.ComboPositions.Length;

                    if (!order.IsDeleted(order.ItemPositions[actPos]) && !CheckProduct(order, order.ItemPositions[actPos], ref notActive))
                    {
                        result = false;
                    }
                }
                orderPoz++;
            }

            return result;
        }

        /// <summary>
        /// The product is tested by number and size first; its modifier groups are examined only if
        /// that passes.
        /// </summary>
        public bool CheckProductWithModifiers(string article, string size, List<GroupModifierDto> groupModifiers, string[] forbiddenModifiers)
        {
            bool result = true;
            int i = 0;
            while (i < stopList.Count && !CheckProductAndSize(stopList[i], article, size))
            {
                i++;
            }
            if (i < stopList.Count) { result = false; }
            if (result && !CheckProductModificators(groupModifiers, forbiddenModifiers)) { result = false; }

            return result;
        }

        public bool CheckProductWithSize(string article, string size)
        {
            int i = 0;
            while (i < stopList.Count && !CheckProductAndSize(stopList[i], article, size))
            {
                i++;
            }
            return (i == stopList.Count);
        }

        /// <summary>
        /// Targets extras, Amount above zero with DefaultAmount zero; does not stop early and
        /// appends each blocked modifier's Name.
        /// </summary>
        private bool CheckAdditionalModifierGroup(List<InternalModificator> modifierGroup, ref List<string> names)
        {
            bool result = true;
            for (int i = 0; i < modifierGroup.Count; i++)
            {
                if (modifierGroup[i].Amount > 0 && modifierGroup[i].DefaultAmount == 0)
                { 
                    if (!CheckModifier(modifierGroup[i].Article)) 
                    {
                        names.Add(modifierGroup[i].Name);
                        result = false; 
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Includes Sauces, unlike CheckModificators, and runs every group so all blocked extras
        /// are named.
        /// </summary>
        public bool CheckAdditionalModificators(InternalItem item, ref List<string> names)
        {
            bool result = true;
            if (!CheckAdditionalModifierGroup(item.Components, ref names)) { result = false; }
            for (int i = 0; i < 3; i++)
            {
                if (!CheckAdditionalModifierGroup(item.Other[i], ref names)) { result = false; }
            }
            if (!CheckAdditionalModifierGroup(item.Sauces, ref names)) { result = false; }
            return result;
        }

        /// <summary>
        /// Counterpart for modifiers with a nonzero DefaultAmount; stops at the first blocked one
        /// and records no names.
        /// </summary>
        private bool CheckNonAdditionalModifierGroup(List<InternalModificator> modifierGroup)
        {
            bool result = true;
            for (int i = 0; i < modifierGroup.Count && result; i++)
            {
                if (modifierGroup[i].Amount > 0 && modifierGroup[i].DefaultAmount != 0)
                {
                    if (!CheckModifier(modifierGroup[i].Article)) { result = false; }
                }
            }
            return result;
        }

        public bool CheckNonAdditionalModificators(InternalItem item)
        {
            bool result = true;
            if (!CheckNonAdditionalModifierGroup(item.Components)) { result = false; }
            for (int i = 0; i < 3; i++)
            {
                if (!CheckNonAdditionalModifierGroup(item.Other[i])) { result = false; }
            }
            return result;
        }

        /// <summary>
        /// Order of checks: product, default modifiers, extras. A failure in either of the first
        /// two adds one entry, the name plus a space and the size when the size is not empty, and
        /// skips the rest.
        /// </summary>
        public bool CheckProductAndAdditionalModifiers(InternalItem item, ref List<string> names)
        {
            bool result = true;
            if (!CheckProductWithSize(item.Article, item.Size))
            {
                string name = item.Name;
                if (!string.IsNullOrEmpty(item.Size))
                {
                    name += " ";
                    name += item.Size;
                }
                names.Add(name);
                result = false;
            }
            if (result && !CheckNonAdditionalModificators(item))
            {
                string name = item.Name;
                if (!string.IsNullOrEmpty(item.Size))
                {
                    name += " ";
                    name += item.Size;
                }
                names.Add(name);
                result = false;
            }
            if (result && !CheckAdditionalModificators(item, ref names)) { result = false; }

            return result;
        }

        /// <summary>
        /// Only items with ids in [PrintedItems.Count, PrintedItems.Count + Items.Count) are
        /// checked: with 5 printed and 3 items, ids 5 to 7 are checked and id 2 is skipped.
        /// ComboItems is read at each group index, so it needs an entry for every group. A combo
        /// with no groups fails at once.
        /// </summary>
        public bool CheckComboAndAdditionalModifiers(OrderNew order, InternalComboItem combo, ref List<string> names)
        {
            bool result = true;
            int beginPrinted = order.InternalOrder.PrintedItems.Count;
            int countItems = order.InternalOrder.Items.Count;

            if(combo.ComboGroups == null || combo.ComboGroups.Count == 0)
            {
                result = false;
            }

            // У необязательного компонента выбран дефолт
            if (result)
            {
                // A group with no default for the size from GetOldComboSize has its item, when
                // CurrentChoose is 1 and in range, tested for product and default-modifier stops.
                string currentSize = order.GetOldComboSize(combo);
            
                for (int i = 0; i < combo.ComboGroups.Count && result; i++)
                {
                    int j = 0;
                    while (j < combo.ComboGroups[i].Defaults.Count && combo.ComboGroups[i].Defaults[j].ComboSize != currentSize)
                    {
                        j++;
                    }
                    // Не выбран дефолт компонента
                    if (j == combo.ComboGroups[i].Defaults.Count && combo.ComboItems[i] != -1)
                    {
                        var item = order.FindItem(combo.ComboItems[i]);
                        // если выбран
                        if (item.CurrentChoose == 1)
                        {
                            if (beginPrinted <= combo.ComboItems[i] && combo.ComboItems[i] < beginPrinted + countItems)
                            {
                                if (!CheckProductWithSize(item.Article, item.Size) || !CheckNonAdditionalModificators(item))
                                {
                                    result = false;
                                }
                            }
                        }
                    }
                }
            
            }

            // Проверка обязательных компонентов
            if (result)
            {
                // Filled slots whose item has MinChoose 1 get the same test within the id range.
                for (int i = 0; i < combo.ComboGroups.Count && result; i++)
                {
                    if (combo.ComboItems[i] != -1)
                    {
                        var item = order.FindItem(combo.ComboItems[i]);
                        if (item.MinChoose == 1)
                        {
                            if (beginPrinted <= combo.ComboItems[i] && combo.ComboItems[i] < beginPrinted + countItems)
                            {
                                if (!CheckProductWithSize(item.Article, item.Size) || !CheckNonAdditionalModificators(item))
                                {
                                    result = false;
                                }
                            }
                        }
                    }
                }
            }
            // Failures up to here give one entry for the whole combo: the prefix with the first
            // item's name and the combo size, or the bare prefix when there are no items or the
            // first slot is empty.
            if (!result)
            {
                if (combo.ComboItems.Count  > 0 && combo.ComboItems[0] != -1)
                {
                    string currentSize = order.GetOldComboSize(combo);
                    var item1 = order.FindItem(combo.ComboItems[0]);
                    names.Add("Комбо " + item1.Name + " " + currentSize);
                } else
                {
                    names.Add("Комбо");
                }
            }
            // У необязательного компонента неактивный не дефолт и выбран
            if (result)
            {
                // Each in-range chosen item with MinChoose 0 that fails gets its own prefixed
                // entry; the loop keeps going so all are listed.
                for (int i = 0; i < combo.ComboGroups.Count; i++)
                {
                    if (combo.ComboItems[i] != -1)
                    {
                        var item = order.FindItem(combo.ComboItems[i]);
                        if (item.MinChoose == 0 && item.CurrentChoose == 1 && beginPrinted <= combo.ComboItems[i] && combo.ComboItems[i] < beginPrinted + countItems)
                        {
                            if (!CheckProductWithSize(item.Article, item.Size) || !CheckNonAdditionalModificators(item))
                            {
                                result = false;
                                string name = item.Name;
                                if (!string.IsNullOrEmpty(item.Size))
                                {
                                    name += " ";
                                    name += item.Size;
                                }
                                names.Add("Компонент комбо " + name);
                            }
                        }
                    }
                }
            }
            // Проверка товара и модификаторов
            if (result)
            {
                // Extra modifiers of chosen in-range items come last; CheckAdditionalModificators
                // adds their names itself.
                for (int i = 0; i < combo.ComboGroups.Count; i++)
                {
                    if (combo.ComboItems[i] != -1)
                    {
                        var item = order.FindItem(combo.ComboItems[i]);
                        if (item.CurrentChoose == 1 && beginPrinted <= combo.ComboItems[i] && combo.ComboItems[i] < beginPrinted + countItems && !CheckAdditionalModificators(item, ref names))
                        {
                            result = false;
                        }
                    }
                }
            }

            return result;
        }
    }
}
