/*
 * Describes a window used by IModalInfo: its name, input action type and controls, with the grid
 * rows and columns exposed as read-only strings.
 */
using System;
using FrontLightning.Common.Enums;
using POS.Models;

namespace POS.Models.Interfaces
{
    public interface IWindowInfoBase :  IInfo
    {
        String Window { get; set; }
        InputType ActionType { get; set; }
        String Rows { get; }
        String Columns { get; }
        IControlInfo[] MainControls { get; set; }
    }
}
