/*
 * Chooses which control model to build for a button by the exact, case-sensitive text of its
 * SpecificType. The button and its grid row and column go unchanged to that model's constructor.
 * Each call returns a new instance, and the factory keeps no state between calls. A type not
 * listed here, including a null one, falls through to a plain ButtonControlInfo, so an unknown or
 * misspelt type still produces a button model rather than an exception.
 */
using POS.Models.ControlInfos;
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.Factories
{
    /// <inheritdoc cref="IControlInfoFactory" />
    public class ControlInfoFactory : IControlInfoFactory
    {
        /// <summary>
        /// Takes no dependencies, so there is nothing to set up.
        /// </summary>
        public ControlInfoFactory()
        {
        }

        /// <summary>
        /// row and column are passed unchanged to whichever constructor is chosen, and this method
        /// checks no range on them.
        /// </summary>
        public IControlInfo Create(Button button, int row, int column)
        {
            IControlInfo item;
            switch (button.SpecificType)
            {
                case "HeaderPage":
                    item = new HeaderPageControlInfo(button, row, column);
                    break;

                case "PaymentInfo":
                    item = new PaymentControlInfo(button, row, column);
                    break;

                case "TextBox":
                    item = new TextBoxControlInfo(button, row, column);
                    break;
                case "SimpleMessageInfo":
                    item = new SimpleMessageControlInfo(button, row, column);
                    break;
                case "MessageInfo":
                    item = new MessageControlInfo(button, row, column);
                    break;
                case "MessageScrollableInfo":
                    item = new MessageScrollableControlInfo(button, row, column);
                    break;
                case "TextBlock":
                    item = new TextBlockControlInfo(button, row, column);
                    break;
                case "TextBlockWithViewBox":
                    item = new TextBlockWithViewBoxControlInfo(button, row, column);
                    break;

                case "Ingredients":
                    item = new IngredientsControlInfo(button, row, column);
                    break;
                // Both keyboard type names produce the same KeyboardControlInfo. The only
                // difference between them is the SpecificType text left on the button.
                case "KeyboardRu":
                case "Keyboard":
                    item = new KeyboardControlInfo(button, row, column);
                    break;
                case "TitleAndInputForKeyboard":
                    item = new TitleAndInputForKeyboardControlInfo(button, row, column);
                    break;
                case "TitleAndInputForKeyboardDelivery":
                    item = new TitleAndInputForKeyboardDeliveryControlInfo(button, row, column);
                    break;
                case "ListBoxForChoice":
                    item = new ListBoxForChoiceControlInfo(button, row, column);
                    break;
                case "ListBoxForChoiceSecond":
                    item = new ListBoxForChoiceSecondControlInfo(button, row, column);
                    break;
                case "TextBlockUnderline":
                    item = new TextBlockUnderlineControlInfo(button, row, column);
                    break;

                case "WaitInfo":
                    item = new WaitControlInfo(button, row, column);
                    break;
                case "BlueLine":
                    item = new BlueLineControlInfo(button, row, column);
                    break;
                case "ProcessLauncher":
                    item = new ProcessLauncherControlInfo(button, row, column);
                    break;

                case "EmployeeFoodBlock":
                    item = new EmployeeFoodBlockControlInfo(button, row, column);
                    break;

                case "EmployeeFoodOrderHistory":
                    item = new EmployeeFoodOrderHistoryControlInfo(button, row, column);
                    break;

                case "ProgressInfo":
                    item = new ProgressControlInfo(button, row, column);
                    break;
                case "ProgressDoc":
                    item = new ProgressDocControlInfo(button, row, column);
                    break;
                case "ReportInfo":
                    item = new ReportControlInfo(button, row, column);
                    break;
                case "ReportDoc":
                    item = new ReportDocControlInfo(button, row, column);
                    break;
                case "MobileOrders":
                    item = new MobileOrdersControlInfo(button, row, column);
                    break;
                // The type text differs from the class name here, so searching for the class name
                // will not find this key.
                case "CheckForOrder":
                    item = new CheckForMobileOrderControlInfo(button, row, column);
                    break;
                case "ImageFromByteArray":
                    item = new ImageFromByteArrayControlInfo(button, row, column);
                    break;

                // This is another key that does not match its class name: "ExpiredOrdersMiniOrb"
                // builds ExpiredKitchenOrdersControlInfo.
                case "ExpiredOrdersMiniOrb":
                    item = new ExpiredKitchenOrdersControlInfo(button, row, column);
                    break;
                // A new control type needs its own case here; until one is added, its buttons are
                // modelled as ButtonControlInfo.
                default:
                    item = new ButtonControlInfo(button, row, column);
                    break;
            }
            return item;
        }
    }
}
