/*
 * Builds the quantity multiplier typed on the on-screen number pad, appending one decimal digit
 * per press, and clears it on Cashier or Check actions. The value -1 marks an empty multiplier.
 * Digits are appended only while the value has fewer than three characters, so it stays at most
 * 999. Every press, including an unsupported one, ends by requesting a view refresh.
 */
using Entities.Enums;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonMultiplier : ButtonBase
    {
        private const int MaxDigits = 3;

        public ButtonMultiplier(BusinessLogicControllerComponent controller) : base(controller)
        {
        }

        public override void Action()
        {
            switch (Controller.ControllerUserAction)
            {
                case "Ноль":
                case "Один":
                case "Два":
                case "Три":
                case "Четыре":
                case "Пять":
                case "Шесть":
                case "Семь":
                case "Восемь":
                case "Девять":
                    int digit = GetDigitFromAction(Controller.ControllerUserAction);
                    if (Controller.Multiplier == -1)
                    {
                        // The first digit replaces the empty marker, so pressing zero first gives
                        // 0.
                        Controller.Multiplier = digit;
                    }
                    else if (Controller.Multiplier.ToString().Length < MaxDigits)
                    {
                        // Example: 12 followed by five gives 125; any further digit is ignored
                        // because "125" already has MaxDigits characters.
                        Controller.Multiplier = Controller.Multiplier * 10 + digit;
                    }
                    break;
                case "Cashier":
                case "Check":
                    // Both actions discard the typed value by restoring the empty marker -1.
                    Controller.Multiplier = -1;
                    break;
                default:
                    Controller.Log.Warn("Unsupported multiplier!");
                    break;
            }
            Controller.ComponentState = ControllerStates.UpdateView;
        }

        private int GetDigitFromAction(string action)
        {
            switch (action)
            {
                case "Ноль": return 0;
                case "Один": return 1;
                case "Два": return 2;
                case "Три": return 3;
                case "Четыре": return 4;
                case "Пять": return 5;
                case "Шесть": return 6;
                case "Семь": return 7;
                case "Восемь": return 8;
                case "Девять": return 9;
                default: return 0;
            }
        }
    }
}
