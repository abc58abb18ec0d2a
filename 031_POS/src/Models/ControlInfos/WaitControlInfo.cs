/*
 * Pairs a button with a row and column, handing all three to the base unchanged.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    public class WaitControlInfo : ControlInfoBase, IWaitControlInfo
    {
        public WaitControlInfo(Button button, Int32 row, Int32 column)
            : base(button, row, column) { }
    }
}
