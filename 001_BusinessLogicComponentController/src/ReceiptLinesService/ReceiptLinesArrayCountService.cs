/*
 * Builds integer index arrays for receipt lines from one order. Promos become negative markers,
 * each followed by that promo's item values. Combos become a plain run of indexes over live and
 * removed combos. Items become the combined indexes that FindItem resolves to a visible,
 * non-delivery item. The promo and item methods each count first to size their array and then fill
 * it, so both passes read the same order state and it must not change between them.
 */
using System.Collections.Generic;
using InterComponentContracts.Models;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

namespace BusinessLogicComponent.Controller.ReceiptLinesService {
    public class ReceiptLinesArrayCountService {

        /// <summary>
        /// Supplies the delivery stub article code that keeps delivery lines out of item positions.
        /// </summary>
        private readonly Settings settings;
        private readonly OrderNew orderNew;

        public ReceiptLinesArrayCountService(Settings settings, OrderNew orderNew) {
            this.settings = settings;
            this.orderNew = orderNew;
        }

        /// <summary>
        /// Layout of the result: for each promo j with items, the marker -1 - j comes first,
        /// followed by that promo's PromoItems values. For example, promo 0 with items [4, 5] and
        /// promo 1 with [7] give [-1, 4, 5, -2, 7].
        /// </summary>
        public int[] CountAndFillPromoPositions() {
            List<InternalPromoItem> internalPromotions = orderNew.InternalOrder.Promos;
            int promoCount = internalPromotions.Count;
            int actualCount = 0;

            // Sizing pass: each promo whose first item is not -1 takes its item count plus one
            // slot for its marker, so the example above needs 3 + 2 = 5 slots.
            for (int j = 0; j < promoCount; j++) {
                if (internalPromotions[j].PromoItems.Count > 0 && internalPromotions[j].PromoItems[0] != -1) {
                    actualCount += internalPromotions[j].PromoItems.Count + 1;
                }
            }

            int[] promotionsInfoPositions = new int[actualCount];
            int c2 = 0;

            for (int j = 0; j < promoCount; j++) {
                if (orderNew.InternalOrder.IsPromoContainItems(j)) {
                    // The negative encoding keeps markers apart from item values: promo 0 becomes
                    // -1 and promo 2 becomes -3, and j is recovered as -1 - value.
                    promotionsInfoPositions[c2] = -1 - j;
                    c2++;

                    for (int k = 0; k < internalPromotions[j].PromoItems.Count; k++) {
                        promotionsInfoPositions[c2] = internalPromotions[j].PromoItems[k];
                        ++c2;
                    }
                }
            }

            return promotionsInfoPositions;
        }

        /// <summary>
        /// Live and removed combos share one index run. For example, 2 combos and 1 removed combo
        /// give [0, 1, 2], and an order with neither gives an empty array.
        /// </summary>
        public int[] CountAndFillComboPositions() {
            List<InternalComboItem> internalCombo = orderNew.InternalOrder.Combos;
            List<InternalComboItem> internalRemovedCombo = orderNew.InternalOrder.RemovedCombos;

            int numberOfCombo = internalCombo.Count;
            int numberOfRemovedCombo = internalRemovedCombo.Count;

            int totalCombo = numberOfCombo + numberOfRemovedCombo;
            int[] combosPositions = new int[totalCombo];

            for (int i = 0; i < totalCombo; i++) {
                combosPositions[i] = i;
            }

            return combosPositions;
        }

        public int[] CountAndFillItemPositions() {
            int printedCount = orderNew.InternalOrder.PrintedItems.Count;
            int normalCount = orderNew.InternalOrder.Items.Count;
            int removedCount = orderNew.InternalOrder.RemovedItems.Count;

            // This count sizes the array that FillItemPositions writes into slot by slot, so it
            // has to equal the number of indexes that the fill keeps.
            int itemTotalCount = CountItemPositions(orderNew.InternalOrder.PrintedItems, orderNew.InternalOrder.Items, orderNew.InternalOrder.RemovedItems);
            
            return FillItemPositions(itemTotalCount, printedCount, normalCount, removedCount);
        }

        /// <summary>
        /// Starts from the total of all three lists and subtracts the entries flagged Deleted or
        /// Hidden in each one. It then subtracts the visible delivery stubs found through FindItem
        /// over the same combined index range. Example: 3 printed items with one hidden, 2 normal
        /// items, 1 removed item that is deleted, and one visible stub among the normal items give
        /// 6 - 1 - 0 - 1 - 1 = 3.
        /// </summary>
        private int CountItemPositions(List<InternalItem> internalPrintedItems, List<InternalItem> internalNormalItems
            , List<InternalItem> internalRemovedItems) {
            int printedCount = internalPrintedItems.Count;
            int normalCount = internalNormalItems.Count;
            int removedCount = internalRemovedItems.Count;

            int itemTotalCount = printedCount + normalCount + removedCount;

            int deletedPrintedItems = 0;
            int hiddenNormalItems = 0;
            int hiddenRemovedItems = 0;

            // Printed, normal and removed items drop out when deleted or hidden.
            for (int i = 0; i < printedCount; i++) {
                if (internalPrintedItems[i].Deleted || internalPrintedItems[i].Hidden) {
                    deletedPrintedItems++;
                }
            }

            for (int i = 0; i < normalCount; i++) {
                if (internalNormalItems[i].Deleted || internalNormalItems[i].Hidden) {
                    hiddenNormalItems++;
                }
            }

            for (int i = 0; i < removedCount; i++) {
                if (internalRemovedItems[i].Deleted || internalRemovedItems[i].Hidden) {
                    hiddenRemovedItems++;
                }
            }

            // Only stubs that are neither deleted nor hidden are counted here, because the loops
            // above already subtracted deleted and hidden ones, and counting them again would
            // subtract them twice.
            int deliveryItemsCount = 0;
            // Delivery stubs are looked for in printed, normal and removed items, through FindItem,
            // and only when neither deleted nor hidden.
            for (int i = 0; i < printedCount + normalCount + removedCount; i++) {
                if (orderNew.FindItem(i).Deleted == false
                    && orderNew.FindItem(i).Hidden == false
                    && orderNew.FindItem(i).Article == settings.Common.DeliveryDefaultProductStubCode) {
                    deliveryItemsCount++;
                }
            }

            return itemTotalCount - deletedPrintedItems - hiddenNormalItems - hiddenRemovedItems - deliveryItemsCount;
        }

        /// <summary>
        /// Walks the combined index range in order and records each index whose item is not
        /// deleted, not hidden and not the delivery stub, so positions come out in ascending order.
        /// For example, visible items at 0, 2 and 5 give [0, 2, 5].
        /// </summary>
        private int[] FillItemPositions (int itemTotalCount, int printedCount, int normalCount, int removedCount) {
            int[] itemPositions = new int[itemTotalCount];
            int c = 0;

            for (int i = 0; i < printedCount + normalCount + removedCount; i++) {
                if (orderNew.FindItem(i).Deleted == false
                    && orderNew.FindItem(i).Hidden == false
                    && orderNew.FindItem(i).Article != settings.Common.DeliveryDefaultProductStubCode) {
                    itemPositions[c] = i;
                    c++;
                }
            }

            return itemPositions;
        }
    }
}
