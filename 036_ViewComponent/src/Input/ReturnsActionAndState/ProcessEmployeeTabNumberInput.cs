/*
 * Handles keypad and button input in the employee-order payment window. Every key first goes to
 * EmployeeTabNumber, and then the key decides which command, if any, is sent. Cancel returns
 * "Назад", clear resets the looked-up number, and enter submits the typed number. Ok pays the
 * unpaid remainder, and the history key is forwarded. Digit keys match no branch and return an
 * empty result.
 */
using InterComponentContracts.Dto;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Обработка ввода табельного номера сотрудника в окне оплаты заказа сотрудника.
    /// </summary>
    internal class ProcessEmployeeTabNumberInput
    {
        /// <summary>
        /// Обработка ввода кнопок.
        /// </summary>
        /// <param name="input">Ввод.</param>
        /// <param name="employeeTabNumber">Класс для работы с табельным номером.</param>
        /// <param name="orderTotal">Полная сумма заказа.</param>
        /// <param name="paid">Оплачено.</param>
        /// <param name="employeeTabNumberResult">Результат поиска сотрудника по табельному номеру.</param>
        /// <returns>ActionAndState.</returns>
        public ActionAndState Process(
            string input,
            EmployeeTabNumber employeeTabNumber,
            int orderTotal,
            int paid,
            EmployeeTabNumberResult employeeTabNumberResult)
        {
            ActionAndState result = new ActionAndState();
            // This runs before the branches, so GetResult on enter reflects the buffer after this
            // key has been processed.
            employeeTabNumber.ProcessInput(input);

            if (input == "Отмена")
            {
                result.ControllerUserAction = "Назад";
                result.ComponentState = States.SendUserActionToController;
            }
            else if (input == "ПинОчист")
            {
                // The trailing space sends an empty tab number to the controller.
                result.ControllerUserAction = "EmployeeTabNumber ";
                result.ComponentState = States.SendUserActionToController;
            }
            else if (input.ToLower() == "ок")
            {
                // ToLower makes the match case-insensitive. The tender is the unpaid remainder:
                // orderTotal 500 and paid 200 send "AddEmployeeTender 300" plus the tab number.
                // The tab number part is empty when employeeTabNumberResult is null.
                int moneyForOrder = orderTotal - paid;
                result.ControllerUserAction = $"AddEmployeeTender {moneyForOrder} {employeeTabNumberResult?.TabNumber}";
                result.ComponentState = States.SendUserActionToController;
            }
            else if (input == "ПинВВОД" && !string.IsNullOrWhiteSpace(employeeTabNumber.GetResult()))
            {
                // Reached only with a non-blank buffer. Enter on an empty buffer returns an empty
                // result.
                result.ControllerUserAction = $"EmployeeTabNumber {employeeTabNumber.GetResult()}";
                result.ComponentState = States.SendUserActionToController;
            }
            else if (input == "ЗагрИстЗакСотр")
            {
                result.ControllerUserAction = input;
                result.ComponentState = States.SendUserActionToController;
            }

            return result;
        }
    }
}
