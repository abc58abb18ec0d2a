using CommandProcessorComponent.Interfaces;
using Entities.Exceptions;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;
using InterComponentContracts;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик команды "CreateEmptyKitchenOrder".
	/// </summary>
	public class CreateEmptyKitchenOrderHandler : IPluginCommandHandler
	{
		#region Data / Properties

		private readonly CashierService cashierService;

		#endregion


		#region Constructor

		/// <summary>
		/// Создает новый экземпляр <see cref="CreateEmptyKitchenOrderHandler"/>.
		/// </summary>
		/// <param name="cashierService">Сервис кассира.</param>
		/// <exception cref="ArgumentNullException">
		/// Аргумент <paramref name="cashierService"/> имеет пустую ссылку.
		/// </exception>
		public CreateEmptyKitchenOrderHandler(CashierService cashierService)
		{
			#region Argument checks

			if(cashierService == null)
				throw new ArgumentNullException(nameof(cashierService));

			#endregion

			this.cashierService = cashierService;
		}

		#endregion


		#region Implementation of IPluginCommandHandler

		/// <summary>
		/// Обработчик команды "CreateEmptyKitchenOrder".
		/// </summary>
		/// <param name="ctx">Контекст с необходимыми данными для обработки команды.</param>
		/// <param name="serializedCommandWithArguments">Десериализованная строка команды вместе с аргументами.</param>
		/// <returns>Возвращает результат с кодом команды, который был передан в запросе и сообщением об исполнении.</returns>
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			// Parsing runs first, so malformed input throws before the order is fetched.
			var command = CreateCommand(serializedCommandWithArguments);

			var result = new CommandResult("CreateEmptyKitchenOrder");

			// The order is read through ScopedOperationService, not through an edit session, and
			// nothing is submitted afterwards.
			var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);

			// Only an order without items qualifies. Otherwise a BusinessValidationException is
			// thrown and nothing is created.
			if (order.Items.Count > 0)
				throw new BusinessValidationException("The order contains one or more items", false);


			// Tables[0] requires at least one table on the order, and only the first one is used.
			// The cooking item list is an empty array, matching the empty order.
			var kitchenOrderDto = new KitchenOrderDto(order.Id,
													  order.Number,
													  order.OrderType,
													  order.Tables[0],
													  order.Waiter,
													  order.OpenTime,
													  0,
													  0,
													  0,
													  false,
													  order.ExternalNumber,
													  order.TabName,
													  order.OriginName,
													  new IKitchenOrderCookingItemDto[0]);

			// The kitchen order is created with the registered cashier's credentials.
			result.Ok(ctx.ScopedOperationService.CreateKitchenOrder(kitchenOrderDto, cashierService.GetRegisteredCashierCredentials()).ToString());
			result.Ok();
			return result;
		}

		/// <summary>
		/// Метод, инициализирующий экземпляр команды.
		/// </summary>
		/// <param name="command">Команда</param>
		public static CreateEmptyKitchenOrder CreateCommand(string command)
		{
			var commandParts = command.Split(' ');
			var num = int.Parse(commandParts[1]);
			// Token layout is 1 the order number and 2 the order id.
			var arg1 = OrderId.CreateFromCommandArgument(commandParts[2]);
			return new CreateEmptyKitchenOrder(num, arg1);
		}

		#endregion
	}
}
