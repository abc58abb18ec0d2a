/*
 * Takes an employee tab number from the user action and asks the model about it only when it
 * differs from the stored one. An action with no number clears the stored tab number.
 */
using System;
using InterComponentContracts.Dto;
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonEmployeeTabNumber : ButtonBase
    {
        //-------------------------------------------------------------------
        public ButtonEmployeeTabNumber(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        //-------------------------------------------------------------------
        public override void Action()
        {
            // Trailing spaces are trimmed first, so "X 123 " still yields two tokens.
            string[] tmpArray = Controller.ControllerUserAction.TrimEnd().Split(' ');
            if (tmpArray.Length > 1)
            {
                // A number equal to the stored one only refreshes the view, so repeating "X 123"
                // does not call the model again.
                if (Controller.EmployeeTabNumberData == null ||
                    Controller.EmployeeTabNumberData.TabNumber != tmpArray[1])
                {
                    Controller.EmployeeTabNumberData = new EmployeeTabNumberResult
                    {
                        TabNumber = tmpArray[1]
                    };
                    // The whole action, not just the number, becomes the model command.
                    Controller.Function = Controller.ControllerUserAction;
                    Controller.ComponentState = ControllerStates.CallModel;
                }
                else
                {
                    Controller.ComponentState = ControllerStates.UpdateView;
                }
            }
            else if (tmpArray.Length == 1)
            {
                // An action with no number, such as "X", forgets the stored tab number.
                Controller.EmployeeTabNumberData = null;
                Controller.ComponentState = ControllerStates.UpdateView;
            }
            else
            {
                Controller.ComponentState = ControllerStates.UpdateView;
            }
        }
    }
}
