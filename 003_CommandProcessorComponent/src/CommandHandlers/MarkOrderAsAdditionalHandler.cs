/*
 * Links one order to a parent order as part of a group, driven by a space-separated text command.
 * Handle parses the command. When a parent ID is given, it counts the orders that already carry
 * that parent as their GroupOrderId and refuses the link once the limit is reached. The link is
 * made through the caller's global edit session when one exists. Otherwise a new session is
 * created and submitted at once with the registered cashier's credentials.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.Editors;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Хендлер команды внешнего управления для связывания заказа.
	/// Количество заказов в группе ограничено <see cref="MaxGroupCounts"/>.
	/// </summary>
	public class MarkOrderAsAdditionalHandler : IPluginCommandHandler
	{
		public const int MaxGroupCounts = 20;

		private readonly CashierService cashierService;
		private readonly ILogger log;

		public MarkOrderAsAdditionalHandler(ILogger log, CashierService cashierService)
		{
			this.log = log ?? throw new ArgumentNullException(nameof(log));
			this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
		}

		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);
			var result = new CommandResult("MarkOrderAsAdditional");

			var order = ctx.ScopedOperationService.GetOrderById(command.CurrentOrderId);
			var parentOrder = default(Brarovo.Front.Api.Data.Orders.IOrder);

			if (command.ParentOrderId != Guid.Empty)
			{
				var ordersInGroup = ctx.ScopedOperationService
					.GetOrders(false, true)
					.Count(ax => ax.GroupOrderId == command.ParentOrderId);

				// Example: if 19 orders already reference the parent, 19 >= 20 - 1, so the command
				// fails with a UI-visible error and the log reports 20. With 18 orders it proceeds
				// to load the parent.
				if (ordersInGroup >= MaxGroupCounts - 1)
				{
					log.Warn("Group order limit has been reached. Orders in group with parent order: {0}, limit: {1}", (ordersInGroup + 1).ToString(), MaxGroupCounts.ToString());
					result.Error("Количество мультизаказов не может быть больше 20.", true);
					return result;
				}

				parentOrder = ctx.ScopedOperationService.GetOrderById(command.ParentOrderId);
			}

			// Reusing the global edit session puts the link among that session's pending changes;
			// a fresh session exists only for this command and is submitted below.
			var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();
			log.Info("Try link order '{0}' with parent order {1}", command.CurrentOrderNumber.ToString(), command.ParentOrderNumber.ToString());
			editSession.MarkOrderAsAdditional(order, parentOrder);

			// When an outer session is open, submitting is left to whoever owns it; otherwise the
			// change is committed here.
			if (!ctx.SessionOpened)
			{
				ctx.ScopedOperationService.SubmitChanges(editSession, cashierService.GetRegisteredCashierCredentials());
			}

			result.Ok();
			return result;
		}

		/// <summary>
		/// Формат команды:
		/// MarkOrderAsAdditional {commandNum} {orderId} {orderNum} {parentOrderId}
		/// где
		/// {orderId} - ID заказа, который необходимо присоединить
		/// {orderNum} - номер этого заказа
		/// {parentOrderId} - ID заказа, к которому необходимо присоединить новый
		/// </summary>
		private static MarkOrderAsAdditional CreateCommand(string command)
		{
			var cmdArguments = command.Split(' ');
			var commandId = int.Parse(cmdArguments[1]);
			var currentOrderId = Guid.Parse(cmdArguments[2]);

			// Order number and parent ID are parsed leniently: a bad value gives 0 or Guid.Empty.
			// Guid.Empty skips the group check and leaves the parent order null. The command
			// number and order ID must parse, and fewer than five tokens throws.
			int.TryParse(cmdArguments[3], out var currentOrderNum);
			Guid.TryParse(cmdArguments[4], out var parentOrderId);

			return new MarkOrderAsAdditional(commandId, currentOrderId, currentOrderNum, parentOrderId);
		}
	}
}
