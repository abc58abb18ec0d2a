/*
 * Handles screen-switch actions of the form '<action> screenName:<name> <isFunction> <isBackExist>
 * <isAdditional>'. A flag is true only for '1', and a missing flag is false. Additional screens
 * only change the additional panel, and combo sub-screens reload their sauce or modifier data. Any
 * other name maps to a window state through a fixed order of checks: customer definition,
 * description windows, stop list, code window, QR info and cancel, function screens, the preloader
 * and finally product screens.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonScreen : ButtonBase
    {
        public ButtonScreen(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// True for the six description screen ids, which open in the Description window state;
        /// each id is compared by its enum name.
        /// </summary>
        private bool IsDescriptionWindow(string screenName)
        {
            return screenName == Id.ОписПродКафе.ToString()
                || screenName == Id.ОписаниеНапКафе.ToString()
                || screenName == Id.ОписНапКафе.ToString()
                || screenName == Id.ОписДесИВыпечКафе.ToString()
                || screenName == Id.ОписаниеДесИВыпечКафе.ToString()
                || screenName == Id.Ингредиенты.ToString();
        }

        private void ParseCommand(out string screenName, out bool isFunction, out bool isBackExist, out bool isAdditional)
        {
            var actionParts = this.Controller.ControllerUserAction.Split(' ');
            // Strips the 'screenName:' prefix, so 'screenName:Drinks' gives 'Drinks'; a second
            // token shorter than the prefix throws.
            screenName = actionParts[1].Substring("screenName:".Length);
            // Only the exact text '1' sets a flag, and a token that is absent leaves the flag
            // false.
            isFunction = actionParts.Length > 2 ? actionParts[2] == "1" : false;
            isBackExist = actionParts.Length > 3 ? actionParts[3] == "1" : false;
            isAdditional = actionParts.Length > 4 ? actionParts[4] == "1" : false;
        }

        public override void Action()
        {
            ParseCommand(out string screenName, out bool isFunction, out bool isBackExist, out bool isAdditional);

            if (isAdditional)
            {
                // A combo sub-screen of the current additional screen reloads its data, unless
                // that screen is also reachable through the main buttons; any other name simply
                // replaces the additional screen.
                if (!string.IsNullOrEmpty(screenName)
                    && this.Controller.ComboSteps.IsAdditionalSubScreen(this.Controller.AdditionalScreen, screenName)
                    && !this.Controller.ComboSteps.IsAccessibleViaMainButtons(this.Controller.AdditionalScreen))
                {
                    // The out arguments write AdditionalScreen, ChooseNames, ModificatorsDto and
                    // PromoDto directly on the controller.
                    this.Controller.OrderNew.GetSauceOrModificators(
                        out this.Controller.AdditionalScreen,
                        out this.Controller.ChooseNames,
                        out this.Controller.ModificatorsDto,
                        out this.Controller.PromoDto,
                        isSelectCommand: false,
                        isAdditionalSubScreen: true,
                        subScreenName: screenName);
                }
                else
                {
                    // ChooseNames is cleared so that choices from the previous additional screen
                    // are not shown.
                    this.Controller.ChooseNames = string.Empty;
                    this.Controller.AdditionalScreen = screenName;
                }

                this.Controller.ComponentState = ControllerStates.UpdateView;
            }
            else if (screenName == Id.OrderInputPayDefineCustomer.ToString())
            {
                // Customer definition opens only for a new order; in any other state the action
                // does nothing.
                if (this.Controller.OrderNew.State == OrderState.New || this.Controller.OrderNew.State == OrderState.New)
                {
                    this.Controller.ChangeScreen(Id.OrderInputPayDefineCustomer.ToString(), WindowState.Function);
                }
            }
            else if (this.IsDescriptionWindow(screenName))
            {
                this.Controller.ChangeScreen(screenName, WindowState.Description);
            }
            else if (screenName == Id.УпрСтопЛистПрод.ToString())
            {
                this.Controller.ChangeScreen(screenName, WindowState.Function);
            }
            else if (screenName == Id.CodeWindow.ToString())
            {
                this.Controller.ChangeScreen(screenName, WindowState.Keyboard);
            }
            else if (screenName == Id.ИнфПоQRкоду.ToString())
            {
                // The QR info and QR cancel windows pass the back flag on, unlike the customer,
                // description, stop list and code windows above.
                this.Controller.ChangeScreen(screenName, WindowState.ChooseInfoPromo, isBackExist);
            }
            else if (screenName == Id.ОтмQRкод.ToString())
            {
                this.Controller.ChangeScreen(screenName, WindowState.ChooseCancelPromo, isBackExist);
            }
            else if (isFunction)
            {
                if (screenName == Id.ЗагрИстЗакСотр.ToString())
                {
                    // For ЗагрИстЗакСотр, PastOrders is emptied before the screen opens, so it
                    // starts with no entries.
                    this.Controller.PastOrders = System.Array.Empty<Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory.PastOrderDto>();
                }

                this.Controller.ChangeScreen(screenName, WindowState.Function, isBackExist);
            }
            else
            {
                if (screenName == Id.Preloader.ToString())
                {
                    // The preloader keeps the current window state and changes only the screen
                    // name.
                    this.Controller.ChangeScreen(screenName, this.Controller.WindowState, isBackExist);
                }
                else
                {
                    // Any remaining name opens as a product screen.
                    this.Controller.ChangeScreen(screenName, WindowState.Products, isBackExist);
                }
            }
        }
    }
}
