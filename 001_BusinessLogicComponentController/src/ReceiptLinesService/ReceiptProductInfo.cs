/*
 * Holds the state that one receipt render shares across the ReceiptLinesMainLinesService passes.
 * It carries the display switches, the not-active position list, the active and not-active entry
 * text collected when that list is set, and the IsFirst flag that lets only the first entry
 * needing an addition be selected.
 */
using System.Collections.Generic;

namespace BusinessLogicComponent.Controller.ReceiptLinesService
{
    internal class ReceiptProductInfo
    {
        public string ActiveProducts { get;  set; }

        public string NotActiveProducts { get; set; }

        public bool IsFirst { get; set; }

        public bool ShowPrices { get; }

        public bool ShowSauceError { get; }

        /// <summary>
        /// A null list turns off the active and not-active split.
        /// </summary>
        public List<int> NotActive { get; }

        public ReceiptProductInfo(bool showPrices,
                                  bool showSauceError,
                                  List<int> notActive)
        {
            ActiveProducts = string.Empty;
            NotActiveProducts = string.Empty;
            IsFirst = true;
            ShowPrices = showPrices;
            ShowSauceError = showSauceError;
            NotActive = notActive;
        }
    }
}
