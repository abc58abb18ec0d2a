using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts;
using InterComponentServices.Interfaces;
using Entities.Exceptions;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик команды "DeleteCombo"
	/// </summary>
	public class DeleteComboHandler : IPluginCommandHandler
	{
		#region Data / Properties

		private readonly CashierService cashierService;
		private readonly IOrderComboMapper orderComboMapper;

		#endregion


		#region Constructor

		/// <summary>
		/// Создает новый экземпляр <see cref="DeleteComboHandler"/>.
		/// </summary>
		/// <param name="cashierService">Сервис кассира.</param>
		/// <param name="orderComboMapper">Маппер комбо для заказа.</param>
		/// <exception cref="ArgumentNullException">
		/// Аргументы <paramref name="cashierService"/> или <paramref name="orderComboMapper"/>
		/// имеют пустые ссылочные значения.
		/// </exception>
		public DeleteComboHandler(CashierService cashierService, IOrderComboMapper orderComboMapper)
		{
			#region Argument checks

			// Both dependencies are required, because Handle uses each on every call.
			if (cashierService == null)
				throw new ArgumentNullException(nameof(cashierService));
			if (orderComboMapper == null)
				throw new ArgumentNullException(nameof(orderComboMapper));

			#endregion

			this.cashierService = cashierService;
			this.orderComboMapper = orderComboMapper;
		}

		#endregion

		#region Implementation of IPluginCommandHandler

		/// <summary>
		/// Обработчик команды "DeleteCombo"
		/// </summary>
		/// <param name="ctx">Контекст с необходимыми данными для обработки команды. </param>
		/// <param name="serializedCommandWithArguments">Десериализованная строка команды вместе с аргументами. </param>
		/// <returns>Возвращает результат с кодом команды, который был передан в запросе и сообщением об исполнении.</returns>
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var command = ParseCommand(serializedCommandWithArguments);
			var result = new CommandResult("DeleteCombo");
			// The shared session is used only when a session is opened and the shared session
			// exists. In every other case a new session is created, even if a shared one is
			// present.
			var editSession = ctx.SessionOpened && ctx.GlobalEditSession != null ? ctx.GlobalEditSession : ctx.ScopedOperationService.CreateEditSession();
			var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);
			// Combos are matched by the raw value of the combo id.
			var combo = order.Combos.FirstOrDefault(x => x.Id == command.OrderComboId.Value);

			// A missing combo throws OrderComboNotFoundException before any edit is made.
			if (combo == null)
				throw new OrderComboNotFoundException(command.OrderComboId);

			editSession.DeleteOrderCombo(combo, order);

			// The DTO is mapped from the same combo object after the deletion. It is added to
			// RemovedComboList whether or not a submit happens here.
			var removedCombo = orderComboMapper.MapToDto(combo);
			ctx.RemovedComboList.Add(removedCombo);
			
			// Credentials are fetched on every call, even when no submit follows.
			var cashierCredentials = cashierService.GetRegisteredCashierCredentials();
			
			// A submit happens only outside an opened session and only if the deletion produced
			// changes.
			if (!ctx.SessionOpened && editSession.HasChanges)
				ctx.ScopedOperationService.SubmitChanges(editSession, cashierCredentials); // Сохраняем изменения на сервере

			result.Ok();

			return result;
		}

		#endregion

		/// <summary>
		/// Разбирает команду удаления комбо
		/// </summary>
		/// <param name="serializedCommandWithArguments">Команда DeleteCombo вместе с аргументами</param>
		/// <returns>Экземпляр команды <see cref="DeleteCombo"/>
		/// </returns>
		private static DeleteCombo ParseCommand(string serializedCommandWithArguments)
		{
			var commandParts = serializedCommandWithArguments.Split(' ');
			var num = int.Parse(commandParts[1]);
			var orderId = OrderId.CreateFromCommandArgument(commandParts[2]);
			// The combo id is token 4, and token 3 is not read.
			var orderComboId = OrderComboId.CreateFromCommandArgument(commandParts[4]);

			return new DeleteCombo(num, orderId, orderComboId);
		}
	}
}
