/*
 * On a confirmed write-off finish, asks the controller to add a write-off tender for whatever
 * remains unpaid. A NO answer sends "Назад", and other input keeps the defaults.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using global::ViewComponent.Input.SimpleNonState;

    internal class ProcessWriteOffFinishYesNoInput
    {
        public ActionAndState Process(string modalUserAction, int orderTotal, int paid, string writeOffPaymentTypeSelected)
        {
            var actionAndState = new ActionAndState();

            bool isSelectedOk;
            bool isSelectedNO;
            new SimpleNonState.ProcessYesNoInput().Process(modalUserAction, out isSelectedOk, out isSelectedNO);
            if (isSelectedOk)
            {
                // With orderTotal 1500 and paid 400 the amount is 1100. Spaces in the type name
                // become "&", so "Bank card" is sent as "AddWriteOffTender 1100 Bank&card" and the
                // type stays one space-free token.
                int leftToPay = orderTotal - paid;
                actionAndState.ControllerUserAction = "AddWriteOffTender " + leftToPay.ToString() + " " + writeOffPaymentTypeSelected.Replace(" ", "&");
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else if (isSelectedNO)
            {
                actionAndState.ControllerUserAction = "Назад";
                actionAndState.ComponentState = States.SendUserActionToController;
            }

            return actionAndState;
        }
    }
}
