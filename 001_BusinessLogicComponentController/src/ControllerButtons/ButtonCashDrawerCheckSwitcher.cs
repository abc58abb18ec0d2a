/*
 * Switches the open-cash-drawer check on or off by the action text, then redraws the view. An
 * unrecognised action is logged and leaves the setting as it was. The previous value is kept so a
 * debug entry is written only when the setting really changes.
 */
using System;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "кнопка переключения становки перед открытием денежного ящика"
    /// </summary>
    public class ButtonCashDrawerCheckSwitcher : ButtonBase
    {
        public ButtonCashDrawerCheckSwitcher(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // Saved before any change so the comparison below can tell if anything changed.
            bool temp = this.Controller.Settings.Common.CashDrawerIsOpenedCheckEnabled;
            string userAction = this.Controller.ControllerUserAction;
            const string SettingName = "CashDrawerIsOpenedCheckEnabled";
            // ToString("G") gives the enum member name, so the action text must match it exactly.
            if (userAction == Id.ВклПровДенежЯщ.ToString("G"))
            {
                this.Controller.Settings.Common.CashDrawerIsOpenedCheckEnabled = true;
            }
            else if (userAction == Id.ОтклПровДенежЯщ.ToString("G"))
            {
                this.Controller.Settings.Common.CashDrawerIsOpenedCheckEnabled = false;
            }
            else
            {
                this.Controller.Log.Warn("Unrecognized cash drawer action: {@UserAction}", userAction);
            }

            // Pressing "on" while already on writes no log entry.
            if (this.Controller.Settings.Common.CashDrawerIsOpenedCheckEnabled != temp)
            {
                this.Controller.Log.Debug("Parameter {@Parameter} changed, new value: {@NewValue}", SettingName, this.Controller.Settings.Common.CashDrawerIsOpenedCheckEnabled);
            }
            this.Controller.ComponentState = ControllerStates.UpdateView;
        }
    }
}
