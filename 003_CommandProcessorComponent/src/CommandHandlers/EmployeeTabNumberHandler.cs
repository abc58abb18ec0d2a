/*
 * Looks up an employee by tab number and returns an XML description of them: name, first role,
 * meal permission and recent orders. The user list is searched twice, once in Handle and again in
 * GetPastOrders, each time by an exact match of Code against the tab number. Past orders from the
 * last twelve hours are linked to the employee by comparing each order's write-off reason with the
 * user's name.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    public class EmployeeTabNumberHandler : IPluginCommandHandler
    {
        private readonly IPastOrderMapper pastOrderMapper;

        public EmployeeTabNumberHandler(IPastOrderMapper pastOrderMapper)
        {
            this.pastOrderMapper = pastOrderMapper ?? throw new ArgumentNullException(nameof(pastOrderMapper));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            // Only token 1 is read, as the tab number; the command object is built inline rather
            // than through a parse helper.
            var command = new EmployeeTabNumber
            {
                TabNum = serializedCommandWithArguments.Split(' ')[1]
            };

            var result = new CommandResult("EmployeeTabNumber");
            var targetUser = ctx.ScopedOperationService
                    .GetUsers(false)
                    .FirstOrDefault(x => x.Code == command.TabNum);

            if (targetUser != null)
            {
                const string isAvailableDining = "DINING_AVAILABLE";
                var name = targetUser.Name;
                // Meal permission comes from the user's public external data; when the key is
                // absent, the string "false" is sent.
                var isAvailable = targetUser.PublicExternalData.ContainsKey(isAvailableDining)
                                      ? targetUser.PublicExternalData[isAvailableDining]
                                      : "false";
                // Only the first role returned is reported; a user with no roles gets an empty
                // role name.
                var roleName = ctx.ScopedOperationService.GetUserRoles(targetUser).FirstOrDefault()?.Name ?? "";

                var returnString = XmlSerializerHelper.Serialize(new EmployeeTabNumberResult
                {
                    Surname = string.Empty,
                    Username = name,
                    IsMealAllowed = isAvailable,
                    Role = roleName,
                    TabNumber = command.TabNum,
                    IsHistoryOfOrdersLoaded = false,
                    EmployeeOrders = GetPastOrders(ctx, command.TabNum),
                    IsCurrentPbo = true
                });
                result.Ok(returnString);
            }
            else
            {
                // The error text carries the tab number after a fixed prefix, so tab 1234 gives
                // "user_not_found:1234".
                result.Error("user_not_found:" + command.TabNum, false);
            }

            return result;
        }

        private PastOrderDto[] GetPastOrders(CommandExecutionContext ctx, string tabNum)
        {
            // First throws InvalidOperationException when no user matches; Handle reaches this
            // method only after finding a user with the same code.
            var user = ctx.ScopedOperationService.GetUsers(false).First(x => x.Code == tabNum);

            // The window starts twelve hours before the local current time, and results come
            // newest-closed first: orders closed at 09:00 and 11:00 come back as 11:00, then
            // 09:00.
            var pastOrders = ctx.ScopedOperationService
                                .GetPastOrders(null, DateTime.Now.AddHours(-12), null, false)
                                .Where(x => x.WriteoffReason == user.Name)
                                .OrderByDescending(x => x.CloseTime)
                                .ToList();

            return pastOrderMapper.MapToDto(pastOrders)
                                  .ToArray();
        }
    }
}
