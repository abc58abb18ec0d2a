/*
 * Pairs a button with a row and column; the constructor forwards all three to the base and adds no
 * state.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    public class TitleAndInputForKeyboardDeliveryControlInfo : ControlInfoBase, ITitleAndInputForKeyboardDeliveryControlInfo
    {
        public TitleAndInputForKeyboardDeliveryControlInfo(Button button, Int32 row, Int32 column)
            : base(button, row, column) { }
    }
}
