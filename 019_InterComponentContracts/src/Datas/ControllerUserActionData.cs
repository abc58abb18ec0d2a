/*
 * Carries an operator action string and its Guid, together with manager, PIN, order-number,
 * locator and payment-type strings and per-step combo screen values. Every string starts empty and
 * the Guid starts as Guid.Empty, so a receiver sees null only if a sender assigns one.
 */
using System.Collections.Generic;

using System;

namespace InterComponentContracts.Datas
{
    public class ControllerUserActionData : ComponentBase.Data
    {
        public string controllerUserAction = string.Empty;
        public Guid actionGuid = Guid.Empty;
        public string chooseNames = string.Empty;
        public string managerId = string.Empty;
        public string managerCode = string.Empty;
        public string pinCodeMsg = string.Empty;
        public bool hideInputString;
        public string stornoOrderNum = string.Empty;
        public string printChequeOrderNum = string.Empty;
        /// <summary>
        /// The locator number is kept as text here, unlike the integer LocatorNumber in the
        /// AddLocator command.
        /// </summary>
        public string locatorNum = string.Empty;

        /// <summary>
        /// Идентификатор выбранного провайдера возврата нефискального платежа
        /// </summary>
        public string WriteOffPaymentTypeSelected = string.Empty;

        /// <summary>
        /// Список дополнительных идентификаторов шагов комбо стопов в которые переданы введенные оператором значения
        /// </summary>
        public Dictionary<int, string> additionalComboScreenSteps = new Dictionary<int, string>();

        /// <summary>
        /// Copy takes additionalComboScreenSteps into a new dictionary of its own, holding the
        /// source's steps.
        /// </summary>
        public override void Copy(ComponentBase.Data data)
        {
            // Every scalar member is assigned straight from the source, which must be a
            // ControllerUserActionData; any other Data type makes the cast throw
            // InvalidCastException.
            controllerUserAction = ((ControllerUserActionData)data).controllerUserAction;
            actionGuid = ((ControllerUserActionData)data).actionGuid;
            chooseNames = ((ControllerUserActionData)data).chooseNames;
            managerId = ((ControllerUserActionData)data).managerId;
            managerCode = ((ControllerUserActionData)data).managerCode;
            pinCodeMsg = ((ControllerUserActionData)data).pinCodeMsg;
            hideInputString = ((ControllerUserActionData)data).hideInputString;
            locatorNum = ((ControllerUserActionData)data).locatorNum;
            stornoOrderNum = ((ControllerUserActionData)data).stornoOrderNum;
            printChequeOrderNum = ((ControllerUserActionData)data).printChequeOrderNum;
            WriteOffPaymentTypeSelected = ((ControllerUserActionData)data).WriteOffPaymentTypeSelected;
            // A null dictionary on the source makes the Dictionary constructor throw
            // ArgumentNullException. Keys are ints and values are strings, so adding, removing or
            // replacing steps on either object later does not affect the other.
            additionalComboScreenSteps = new Dictionary<int, string>(((ControllerUserActionData)data).additionalComboScreenSteps);
        }
    }
}
