/*
 * Answers an EmployeeHistory command with an XML-serialized list of the named employee's orders
 * closed in the last twelve hours. Handle looks the employee up by code, filters and sorts past
 * orders, then maps them to DTOs.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

using CommandProcessorComponent.Interfaces;

using InterComponentServices.Interfaces;

using Brarovo.Front.Api.TordeNo.Common.Helpers;

using InterComponentContracts.Dto;
using InterComponentContracts.Commands;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;


namespace CommandProcessorComponent.CommandHandlers
{
    public class EmployeeHistoryHandler : IPluginCommandHandler
    {
        private readonly  ILogger log;
        private readonly IPastOrderMapper pastOrderMapper;
        public EmployeeHistoryHandler(ILogger log,IPastOrderMapper pastOrderMapper)
        {
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.pastOrderMapper = pastOrderMapper ?? throw new ArgumentNullException(nameof(pastOrderMapper));
        }
        public CommandResult Handle(CommandExecutionContext ctx,string serializedCommandWithArguments)
        {
            // The code is the second space-separated token, so "EmployeeHistory 42" yields "42";
            // text without a space throws IndexOutOfRangeException.
            var command = new EmployeeHistory(serializedCommandWithArguments.Split(new char[] { ' ' })[1]);
            CommandResult answer = new CommandResult("EmployeeHistory");
            // First throws InvalidOperationException when no user has that code.
            var user = ctx.ScopedOperationService.GetUsers(false).First(x => x.Code == command.TabNum);
            // Orders match when their write-off reason equals the user's name, and are listed
            // newest close time first.
            var internalOrders = ctx.ScopedOperationService.GetPastOrders(null, DateTime.Now.AddHours(-12), null, false).
                                                            Where(x => x.WriteoffReason == user.Name).
                                                            OrderByDescending(x => x.CloseTime).ToList();
            List<PastOrderDto> result = pastOrderMapper.MapToDto(internalOrders);
            log.Info("{@InternalOrders} count: {@Count}", nameof(internalOrders), result.Count);
            answer.Ok(XmlSerializerHelper.Serialize(result));
            return answer;
        }
    }
}
