/*
 * Builds a Receipt view model from newline-separated text. A bare ReceiptItem line opens a new
 * item, and bare Line and Deleted lines flag the current item. Other lines are semicolon-separated
 * NormalReceiptLine or WholeReceiptLine records. Display settings come from the values fixed at
 * construction, and Create parses the text in two passes. The first pass counts ReceiptItem
 * markers to size the items array; the second walks the lines again, sizing each item's line list
 * by scanning ahead to the next marker and filling its slots in order.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    public class ReceiptFactory
    {
        /// <summary>
        /// Shown as the receipt count; the value -1 makes the count an empty string.
        /// </summary>
        private readonly int multiplier;
        private readonly string orderNumber;
        private readonly OrderState orderState;
        /// <summary>
        /// Returned by GetReceiptItemsCount. Create reports its count through an out parameter of
        /// the same name, which shadows this field, so this value stays as given to the
        /// constructor.
        /// </summary>
        private readonly int receiptItems;
        /// <summary>
        /// Copied unchanged into Receipt.Selected at the end of Create.
        /// </summary>
        private readonly int receiptSelected;

        public ReceiptFactory(int multiplier, string orderNumber, OrderState orderState, int receiptItems, int receiptSelected)
        {
            this.multiplier = multiplier;
            this.orderNumber = orderNumber;
            this.orderState = orderState;
            this.receiptItems = receiptItems;
            this.receiptSelected = receiptSelected;
        }

        public int GetReceiptItemsCount()
        {
            return receiptItems;
        }
		
        public Receipt Create(string rcpLines, out int receiptItems)
        {
            // SubTotal and Finished both turn scrolling on and selection off, and every other
            // state does the reverse. For Count, multiplier 3 gives "3" and -1 gives an empty
            // string.
            var result = new Receipt
            {
                Count = multiplier == -1 ? string.Empty : multiplier.ToString(),
                NumberOrder = orderNumber,
                ScrollDown = orderState == OrderState.SubTotal || orderState == OrderState.Finished,
                SelectEnabled = !(orderState == OrderState.SubTotal || orderState == OrderState.Finished),
                IsStopList = false
            };

            //создаём список строк чека из пришедших аргументов
            var receiptLines = rcpLines.Split('\n');

            // First pass: only lines exactly equal to ReceiptItem are counted, so
            // "A\nReceiptItem\nB\nReceiptItem" gives 2 items and a text with no marker gives an
            // empty array.
            int receiptItemsCount = 0;

            //читаем количество итемов в чеке
            foreach (var receiptLine in receiptLines)
            {
                if (receiptLine == "ReceiptItem")
                    receiptItemsCount++;
            }

            receiptItems = receiptItemsCount;
            
            // Stays -1 until the first marker is met; while it is -1, WholeReceiptLine records go
            // to the header.
            int numOfReceiptItem = -1;
            int numOfLine = 0;
            
            //Задание размеров массива из ReceiptItems
            
            result.Items = new ReceiptItem[receiptItemsCount];

            //Если первая строка не для ReceiptItems, то первая группа строк - строки шапки
            if (receiptLines[0] != "ReceiptItem")
            {
                // Lines before the first marker form the header. Its slot count is the index of
                // the first ReceiptItem marker, or the line total if there is none. For example,
                // two header records followed by ReceiptItem stop the scan at index 2 and give 2
                // slots.
                result.Header = new ReceiptItem();
                
                int numOfHeaderLine;
                for (numOfHeaderLine = 1; numOfHeaderLine < receiptLines.Length; numOfHeaderLine++)
                {
                    if (receiptLines[numOfHeaderLine] == "ReceiptItem")
                        break;
                }
                result.Header.Lines = new System.Collections.Generic.List<ReceiptLine>(new ReceiptLine[numOfHeaderLine]);
                
                numOfLine = 0;
            }
            
            //для каждой строки в переданной строке чека.
            for (int i = 0; i < receiptLines.Length; i++)
            {
                //если строка подходит для создания ReceiptItems
                if (receiptLines[i] == "ReceiptItem")
                {
                    //узнаём количество строк в массиве Receipt Lines для нового ReceiptItems
                    int numOfReceiptLines;
                    // Scans ahead to the next marker or the end, and the lines in between become
                    // this item's slots. For example, a marker at index 3 with the next one at 6
                    // gives 6-3-1 = 2 slots.
                    for (numOfReceiptLines = i + 1; numOfReceiptLines < receiptLines.Length; numOfReceiptLines++)
                    {
                        if (receiptLines[numOfReceiptLines] == "ReceiptItem")
                            break;
                    }
                    numOfReceiptItem++;
                    //создаём новый ReceiptItems
                    result.Items[numOfReceiptItem] = new ReceiptItem();
                    //устанавливаем для него начальные значения
                    result.Items[numOfReceiptItem].Line = false;
                    //задаём размер массива ReceiptLines
                    result.Items[numOfReceiptItem].Lines = new System.Collections.Generic.List<ReceiptLine>(new ReceiptLine[numOfReceiptLines - i - 1]);
                    // Each item fills its own list starting from slot 0, so the slot position
                    // restarts here.
                    numOfLine = 0;
                    continue;
                }
                //если строка подходит для создания Разделительной линии
                if (receiptLines[i] == "Line")
                {
                    //устанавливаем, что текущий Items разделительная линия
                    if (numOfReceiptItem >= 0)
                        result.Items[numOfReceiptItem].Line = true;
                    continue;
                }
                else if (receiptLines[i] == "Deleted")
                {
                    // Line and Deleted only flag the current item; they take no slot and do not
                    // advance the slot position. One that appears before any ReceiptItem has no
                    // item to flag and is skipped.
                    if (numOfReceiptItem >= 0)
                        result.Items[numOfReceiptItem].Deleted = true;
                    continue;
                }
                //Разбиваем строки в зависимости от типа её строк чека
                var receiptLine = receiptLines[i].Split(';');
                //создаём строки чека
                if (receiptLine[0] == "NormalReceiptLine")
                {
                    // Fields are [1] colour, [2] count, [3] name, [4] price and an optional [5]
                    // level. Level starts at 2 and is replaced only when a sixth field parses as
                    // an integer. So "NormalReceiptLine;Red;1;Tea;50;1" gives level 1, while a
                    // sixth field of "x" keeps level 2.
                    var newReceiptLine = new NormalReceiptLine
                    {
                        Level = 2
                    };
                    // Only Red, Black and White are mapped, and any other value leaves Color
                    // unset. White also gets a red text background.
                    if (receiptLine[1] == "Red")
                        newReceiptLine.Color = "Red";
                    if (receiptLine[1] == "Black")
                        newReceiptLine.Color = "Black";
                    if (receiptLine[1] == "White")
                    {
                        newReceiptLine.Color = "White";
                        newReceiptLine.BackgroundTextColor = "Red";
                    }

                    newReceiptLine.Count = receiptLine[2];
                    newReceiptLine.Name = receiptLine[3];
                    newReceiptLine.Price = receiptLine[4];

                    if (receiptLine.Length > 5 && int.TryParse(receiptLine[5], out int level))
                    {
                        newReceiptLine.Level = level;
                    }

                    // Written into the current item's next slot using numOfReceiptItem directly,
                    // so these records expect a ReceiptItem marker earlier in the text.
                    result.Items[numOfReceiptItem].Lines[numOfLine] = newReceiptLine;
                    numOfLine++;
                }
                else if (receiptLine[0] == "WholeReceiptLine")
                {
                    // Fields are [1] colour and [2] text; the line gets level 0 and shows only the
                    // name.
                    var newReceiptLine = new WholeReceiptLine
                    {
                        Level = 0,
                        ShowOnlyName = true
                    };
                    if (receiptLine[1] == "Red")
                        newReceiptLine.Color = "Red";
                    if (receiptLine[1] == "Black")
                        newReceiptLine.Color = "Black";
                    if (receiptLine[1] == "White")
                    {
                        newReceiptLine.Color = "White";
                        newReceiptLine.BackgroundTextColor = "Red";
                    }

                    newReceiptLine.Text = receiptLine[2];
                    // Before the first marker the record fills the header, using the same slot
                    // counter that the header block reset to 0.
                    if (numOfReceiptItem >= 0)
                        result.Items[numOfReceiptItem].Lines[numOfLine] = newReceiptLine;
                    else
                        result.Header.Lines[numOfLine] = newReceiptLine;

                    numOfLine++;
                }
            }
            result.Selected = receiptSelected;

            return result;
        }
    }
}
