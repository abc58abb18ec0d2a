/*
 * Describes a modal window with an optional width and height and a nested modal of the same
 * interface type.
 */
using System;

namespace POS.Models.Interfaces
{
    public interface IModalInfo : IWindowInfoBase, IInfo
    {
        Double? Width { get; set; }
        Double? Height { get; set; }

        Interfaces.IModalInfo Modal { get; set; }
    }
}
