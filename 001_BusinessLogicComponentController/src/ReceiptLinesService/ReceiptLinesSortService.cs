/*
 * Puts combo positions and item positions into receipt display order, rearranging the caller's
 * array in place. Both sorts repeatedly scan from the end for the last adjacent pair whose
 * comparison is positive, swap that pair, and rescan until a scan finds none, leaving the array
 * ascending. Combos compare by their first product's ParentFastCode and FastCode, then Code, then
 * that product's Position. Items compare by ParentFastCode, FastCode, size rank and discount flag,
 * then Position.
 */
using InterComponentContracts.Models;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

namespace BusinessLogicComponent.Controller.ReceiptLinesService
{
    internal class ReceiptLinesSortService
    {
        /// <summary>
        /// Supplies the size names that SizeToValue ranks.
        /// </summary>
        private readonly Settings settings;
        public ReceiptLinesSortService(Settings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Arrays of zero or one element are left untouched because the scan starts below index 0.
        /// Example: for [b, a] with a ordered before b, the scan at index 0 compares positive and
        /// swaps, and the next scan finds nothing and ends the loop.
        /// </summary>
        public void SortComboPositions(InternalOrder internalOrder, ref int[] comboPositions)
        {
            bool swapped = true;
            while (swapped)
            {
                swapped = false;
                int i = comboPositions.Length - 2;
                while ((0 <= i) && (CompareAdjacentCombos(i, internalOrder, comboPositions) <= 0))
                {
                    i--;
                }
                if (i >= 0)
                {
                    int temp = comboPositions[i];
                    comboPositions[i] = comboPositions[i + 1];
                    comboPositions[i + 1] = temp;
                    swapped = true;
                }
            }
        }

        /// <summary>
        /// Ties at every key leave the pair in place, since only a positive comparison causes a
        /// swap.
        /// </summary>
        public void SortReceiptItems(InternalOrder internalOrder, ref int[] itemPositions)
        {
            bool swapped = true;
            while (swapped)
            {
                swapped = false;
                int i = itemPositions.Length - 2;
                while ((0 <= i) && (CompareAdjacentItems(i, itemPositions, internalOrder) <= 0))
                {
                    i--;
                }
                if (i >= 0)
                {
                    int temp = itemPositions[i];
                    itemPositions[i] = itemPositions[i + 1];
                    itemPositions[i + 1] = temp;
                    swapped = true;
                }
            }
        }

        /// <summary>
        /// A combo is compared through the item at ComboItems[0], looked up with GetItem. Code and
        /// Position use string.Compare, which compares culture-sensitively.
        /// </summary>
        private int CompareAdjacentCombos(int receiptPos, InternalOrder internalOrder,
                                                               int[] comboPositions)
        {
            int compResult;
            InternalComboItem combo1 = internalOrder.FindCombo(comboPositions[receiptPos]);
            InternalComboItem combo2 = internalOrder.FindCombo(comboPositions[receiptPos + 1]);
            InternalItem sortOrder1 = internalOrder.GetItem(combo1.ComboItems[0]);
            InternalItem sortOrder2 = internalOrder.GetItem(combo2.ComboItems[0]);

            if (sortOrder1.ParentFastCode < sortOrder2.ParentFastCode)
            {
                compResult = -1;
            }
            else if (sortOrder1.ParentFastCode > sortOrder2.ParentFastCode)
            {
                compResult = 1;
            }
            else if (sortOrder1.FastCode < sortOrder2.FastCode)
            {
                compResult = -1;
            }
            else if (sortOrder1.FastCode > sortOrder2.FastCode)
            {
                compResult = 1;
            }
            else if (string.Compare(combo1.Code, combo2.Code) < 0)
            {
                compResult = -1;
            }
            else if (string.Compare(combo1.Code, combo2.Code) > 0)
            {
                compResult = 1;
            }
            else
            {
                compResult = string.Compare(sortOrder1.Position, sortOrder2.Position);
            }

            return compResult;
        }

        /// <summary>
        /// Size is consulted only when the two sizes differ, and a discounted item sorts before an
        /// undiscounted one.
        /// </summary>
        private int CompareAdjacentItems(int receiptPos, int[] itemPositions, InternalOrder internalOrder)
        {
            int compResult;
            InternalItem item1 = internalOrder.GetItem(itemPositions[receiptPos]);
            InternalItem item2 = internalOrder.GetItem(itemPositions[receiptPos + 1]);

            if (item1.ParentFastCode < item2.ParentFastCode)
            {
                compResult = -1;
            }
            else if (item1.ParentFastCode > item2.ParentFastCode)
            {
                compResult = 1;
            }
            else if (item1.FastCode < item2.FastCode)
            {
                compResult = -1;
            }
            else if (item1.FastCode > item2.FastCode)
            {
                compResult = 1;
            }
            else if (item1.Size != item2.Size)
            {
                compResult = CompareSizes(item1.Size, item2.Size);
            }
            else if (item1.IsDiscountApplied != item2.IsDiscountApplied)
            {
                compResult = item1.IsDiscountApplied ? -1 : 1;
            }
            else
            {
                compResult = string.Compare(item1.Position, item2.Position);
            }

            return compResult;
        }

        private int CompareSizes(string s1, string s2)
        {
            int v1 = SizeToValue(s1);
            int v2 = SizeToValue(s2);
            if (v1 < v2)
            {
                return -1;
            }
            else if (v1 > v2)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Small, Middle and Big rank 0 to 2, and any other value ranks 3, so unrecognised sizes
        /// sort after the known ones.
        /// </summary>
        private int SizeToValue(string s)
        {
            int result;
            if (s == settings.Size.Small)
            {
                result = 0;
            }
            else if (s == settings.Size.Middle)
            {
                result = 1;
            }
            else if (s == settings.Size.Big)
            {
                result = 2;
            }
            else
            {
                result = 3;
            }
            return result;
        }
    }
}
