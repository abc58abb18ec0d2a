/*
 * Turns a stop-list item into a receipt line: available items read "АКТИВ." in black, unavailable
 * ones "СТОП" in red, and the line's command is the item's action.
 */
using System.Collections.Generic;
using Entities.DirtyModels;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent
{
    public class StopListReceiptLinesFactory
    {
        private const string ActiveStopListString = "АКТИВ.";
        private const string StoppedStopListString = "СТОП";

        public NormalReceiptLine CreateStopListLine(StopListItem stopListItem, List<string> selectedStopListItemsId)            
        {
            var isActiveAction = stopListItem.IsAvailable;
            var stopListItemActionString = isActiveAction ? ActiveStopListString : StoppedStopListString;
            var lineColor = isActiveAction ? "Black" : "Red";


            // The status string goes in Price, and Count stays empty.
            var stopListLine = new NormalReceiptLine
                               {
                                   Name = stopListItem.PresentationLayerName,
                                   Price = stopListItemActionString,
                                   Color = lineColor,
                                   Count = string.Empty,
                                   Command = stopListItem.Action
                               };

            // A null list means nothing is selected. Selected lines get a black background, black
            // text turns white, and red text stays red.
            if (selectedStopListItemsId?.Contains(stopListLine.Command) is true)
            {
                stopListLine.Color = stopListLine.Color == "Black" ? "White": stopListLine.Color;
                stopListLine.BackgroundTextColor = "Black";
            }

            return stopListLine;
        }
    }
}
