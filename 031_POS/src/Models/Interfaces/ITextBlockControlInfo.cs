/*
 * Sets up a text block control with the alignment and the margin as strings, plus an optional font
 * size.
 */
using System;

namespace POS.Models.Interfaces
{
    public interface ITextBlockControlInfo : IControlInfo, IInfo
    {
        String TextAligment { get; set; }
        String Margin { get; set; }
        Double? FontSize { get; set; }
    }
}
