using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Настоящий костыль хэндлер.
	/// Нужен для создания комбо, так как ITouchDisplayService использует кривой ICombosConfigurationService, через который
	/// комбо не может создавать
	/// </summary>
	public class MakeComboHandler : IPluginCommandHandler
	{
		private readonly CashierService cashierService;
		private readonly OrderComboService orderComboService;

		public MakeComboHandler(CashierService cashierService, OrderComboService orderComboService)
		{
			this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
			this.orderComboService = orderComboService ?? throw new ArgumentNullException(nameof(orderComboService));
		}

		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var argument = CreateCommand(serializedCommandWithArguments);
			var result = new CommandResult("MakeCombo");

			// An open global edit session is reused so the combo joins the caller's batch;
			// otherwise a fresh session is created and submitted below.
			var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

			//добавляет информацию о комбо в заказ, в соответствии с шагом и продуктом
			orderComboService.MakeCombo(
				editSession,
				argument.OrderId,
				argument.OrderItemsArguments,
				argument.ComboCode,
				argument.ComboAmount,
				argument.ComboSize,
				ctx.CreatedProductsList);

			var credentials = cashierService.GetRegisteredCashierCredentials();

			// While a global session is open the caller submits it; submitting here would commit a
			// partial batch. A session with no changes is not submitted.
			if (!ctx.SessionOpened && editSession.HasChanges)
			{
				ctx.ScopedOperationService.SubmitChanges(editSession, credentials);
			}

			result.Ok();
			return result;
		}

		/// <summary>
		/// Формат команды:
		/// MakeCombo commandNum orderId comboCode comboAmount comboSize stepArgument;stepArgument;...
		/// comboSize имеется в виду машрут, выбранный в процессе состовления комбо
		/// </summary>
		private static MakeCombo CreateCommand(string command)
		{
			// Fields are space-separated by position, so a combo size or step list containing a
			// space shifts every later field. Fewer than seven fields throws
			// IndexOutOfRangeException.
			var commandList = command.Split(' ');
			var orderNum = int.Parse(commandList[1]);
			var orderId = OrderId.CreateFromCommandArgument(commandList[2]);
			var comboCode = commandList[3];
			var comboAmount = int.Parse(commandList[4]);
			var comboSize = commandList[5];
			var productsArg = commandList[6];
			// Each semicolon-separated piece becomes one step argument; a trailing semicolon
			// yields an empty piece that is still parsed.
			var productsInfo = productsArg.Split(';').Select(ChangeComboStepArgument.CreateFromCommandArgument).ToList();

			return new MakeCombo(orderNum, orderId, comboCode, comboAmount, comboSize, productsInfo);
		}
	}
}
