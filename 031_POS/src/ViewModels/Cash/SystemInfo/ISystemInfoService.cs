/*
 * Service that returns the window title as a string combined with system information.
 */
using System;

namespace POS.ViewModels.Cash.SystemInfo
{
    public interface ISystemInfoService
    {
        String GetWindowTitleWithInfo();
    }
}
