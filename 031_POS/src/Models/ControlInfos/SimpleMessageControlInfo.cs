/*
 * Pairs a button with a row and column, passing them straight to the base and adding nothing.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    public class SimpleMessageControlInfo : ControlInfoBase, ISimpleMessageControlInfo
    {
        public SimpleMessageControlInfo(Button button, Int32 row, Int32 column)
            : base(button, row, column) { }
    }
}
