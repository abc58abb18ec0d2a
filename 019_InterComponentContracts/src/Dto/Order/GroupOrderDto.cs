/*
 * Identifies an order by its Guid, external number and order number.
 */
using System;
using Newtonsoft.Json;

namespace InterComponentContracts.Dto.Order
{
	public sealed record GroupOrderDto
	{
		public Guid OrderId { get; init; }
		public string ExternalNumber { get; init; }
		public int OrderNumber { get; init; }
	}
}
