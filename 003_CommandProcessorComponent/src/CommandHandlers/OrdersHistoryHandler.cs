/*
 * Returns recent closed orders of this cash register as an XML-serialized list of past-order DTOs.
 * It queries past orders from the last day, keeps those of the configured register that are
 * neither storned nor deleted, sorts them newest first, caps the count and maps them through the
 * injected mapper.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using Entities.Models;
using InterComponentContracts.Dto;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
	public class OrdersHistoryHandler : IPluginCommandHandler
	{
		private readonly CashConfiguration configuration;
		private readonly IPastOrderMapper pastOrderMapper;

		public OrdersHistoryHandler(CashConfiguration configuration, IPastOrderMapper pastOrderMapper)
		{
			this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
			this.pastOrderMapper = pastOrderMapper ?? throw new ArgumentNullException(nameof(pastOrderMapper));
		}
		/// <summary>
		/// Upper bound on how many past orders one reply can contain; older matches beyond it are
		/// dropped after sorting.
		/// </summary>
		private const int MaxPastOrdersPageSize = 100;

		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var result = new CommandResult("OrdersHistory");

			var operationService = ctx.ScopedOperationService;

			// The window is the 24 hours ending now in local time, not the current calendar day.
			DateTime? from = DateTime.Now.AddDays(-1);
			DateTime? to = DateTime.Now;

			// Sorting by close time before Take keeps the 100 most recently closed orders rather
			// than an arbitrary 100.
			var pastOrders = operationService
				.GetPastOrders(from: from, to: to)
				.Where(x => x.CashRegister.Number == configuration.CashRegisterNumber && !x.Storned && !x.Deleted)
				.OrderByDescending(bx => bx.CloseTime)
				.Take(MaxPastOrdersPageSize)
				.ToList();

			var lastPastOrders = pastOrderMapper.MapToDto(pastOrders);

			result.Ok(XmlSerializerHelper.Serialize(lastPastOrders));

			return result;
		}
	}
}
