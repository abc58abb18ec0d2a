/*
 * Pairs a button with a row and column; all three go unchanged to the base, with no extra state.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    public class TextBlockUnderlineControlInfo : ControlInfoBase, ITextBlockUnderlineControlInfo
    {
        public TextBlockUnderlineControlInfo(Button button, Int32 row, Int32 column)
            : base(button, row, column) { }
    }
}
