/*
 * Handles the list of write-off payment types. An Ok result is deserialized from XML, and every
 * entry starting with the configured employee-meal payment type name is removed. The type
 * selection screen then opens with nothing chosen. A failure shows the no-write-off-reasons error.
 */
using Entities.Enums;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.TordeNo.Common.Configuration;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandWriteOffGetPaymentTypes : CommandBase
    {
        public CommandWriteOffGetPaymentTypes(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                // The value is an XML list of strings; a failed deserialization stops here before
                // any filtering.
                var serverPaymentTypes = XmlSerializerHelper.Deserialize<List<string>>(commandResult.Value);

                // Списание за счёт гостя: исключаем вид оплаты "Дополнительное питание" полностью (в том числе и со спец. категориями)
                this.Controller.WriteOffPaymentTypes = serverPaymentTypes
                    .Where(x =>
                        !x.StartsWith(Controller.Settings.PaymentTypes.EmployeeMealsPaymentTypeName))
                    .ToList();

                // Clears any earlier choice so the selection screen opens with nothing chosen.
                Controller.WriteOffPaymentTypeSelected = string.Empty;
                // Keeps the current screen name while switching the window state to type
                // selection.
                Controller.ChangeScreen(Controller.Screen, WindowState.WriteOffSelectType, true);
            }
            else
            {
                Controller.ErrorMsg = InternalMessage.NoWriteOffReasonsFound;
                Controller.ShowError(Controller.ErrorMsg, true);
            }
        }
    }
}
