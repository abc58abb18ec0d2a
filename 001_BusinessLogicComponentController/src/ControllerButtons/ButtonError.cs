/*
 * Shows an error message chosen by the second token of the user action. Known keys map to prepared
 * messages, and any other token is shown as the text itself.
 */
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using InternalMessage = Brarovo.Front.Api.TordeNo.Common.InternalMessage;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    //Детализация ошибки
    public class ButtonError : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonError(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            string[] tmpArray = Controller.ControllerUserAction.Split(' ');
            // For clear selection with no order in progress, the button has nothing to act on.
            // Otherwise clearing the dish selection is reported as unsupported.
            if (tmpArray[1] == Id.ОчистВбр.ToString())
            {
                if (Controller.OrderNew.State == Entities.Enums.OrderState.New ||
                    Controller.OrderNew.State == Entities.Enums.OrderState.Finished)
                {
                    Controller.ShowError(InternalMessage.NoCurrentOrderForButton, true);
                }
                else
                {
                    Controller.ShowError(InternalMessage.DishSelectionClearNotSupported, true);
                }
            }
            else if (tmpArray[1] == "QR")
            {
                Controller.ShowError(InternalMessage.QrScanningNotAvailable, true);
            }
            else if (tmpArray[1] == Id.УдалПрод.ToString())
            {
                Controller.ShowError(InternalMessage.NoCurrentOrderForButton, true);
            }
            else if (tmpArray[1] == "WrongFormat")
            {
                Controller.ShowError(InternalMessage.OrderNumberInvalidFormat, true);
            }
            else if (tmpArray[1] == "WrongDigits")
            {
                // The third token is the required digit count, and it picks the Russian plural
                // form: 4 gives "цифры" and 6 gives "цифр". It must parse as an integer.
                string digits = int.Parse(tmpArray[2]) < 5 ? "цифры" : "цифр";
                Controller.ShowError(string.Format(InternalMessage.OrderNumberFormatRequirements, tmpArray[2], digits), true);
            }
            else
            {
                // Any other key is shown as it is. Only the second token is used, so an error text
                // containing spaces is cut at the first space.
                Controller.ShowError(tmpArray[1], true);
            }
        }
        //---------------------------------------------------------------------------
    }
}
