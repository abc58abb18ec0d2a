using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Order;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using System;
using InterComponentContracts;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик команды "CreateDeliveryOrder".
	/// </summary>
	public class CreateDeliveryOrderHandler : IPluginCommandHandler
	{
		#region Data / Properties

		private readonly DeliveryOrderService deliveryOrderService;

		#endregion


		#region Constructor

		/// <summary>
		/// Создает новый экземпляр <see cref="CreateDeliveryOrderHandler"/>.
		/// </summary>
		/// <param name="deliveryOrderService">Сервис по работе заказами на доставку.</param>
		/// <exception cref="ArgumentNullException">
		/// Аргументы <paramref name="deliveryOrderService"/> имеют пустые ссылочные значения.
		/// </exception>
		public CreateDeliveryOrderHandler(DeliveryOrderService deliveryOrderService)
		{
			#region Argument checks

			if(deliveryOrderService == null)
				throw new ArgumentNullException(nameof(deliveryOrderService));

			#endregion

			this.deliveryOrderService = deliveryOrderService;
		}

		#endregion


		#region Implementation of IPluginCommandHandler

		/// <summary>
		/// Обработчик команды "CreateDeliveryOrder".
		/// </summary>
		/// <param name="ctx">Контекст с необходимыми данными для обработки команды.</param>
		/// <param name="serializedCommandWithArguments">Десериализованная строка команды вместе с аргументами.</param>
		/// <returns>Возвращает результат с кодом команды, который был передан в запросе и сообщением об исполнении.</returns>
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			// The command takes no arguments, and the context and command string are not read.
			var result = new CommandResult("CreateDeliveryOrder");
			var order = deliveryOrderService.CreateDelivery();
			// The created order is returned serialized as XML in the result message.
			result.Ok(XmlSerializerHelper.Serialize(order));
			return result;
		}

		#endregion
	}
}
