/*
 * Carries one product's data between components: its sizes with prices, grouped modifiers,
 * properties, name, number, type and identifier.
 */
using System;
using System.Collections.Generic;
using Entities.Enums;
using Newtonsoft.Json;

namespace InterComponentContracts.Dto.Order
{
	public class ProductDto
	{
		/// <summary>
		/// These lists start empty, so a new instance can be read or added to without null checks.
		/// </summary>
		public List<SizeWithPricesDto> SizeWithPrices { get; set; } = new List<SizeWithPricesDto>();
		public List<GroupModifierDto> ModifiersData { get; set; } = new List<GroupModifierDto>();
		public List<PropertyDto> Properties { get; set; } = new List<PropertyDto>();
		public string Name { get; set; }

		public string Number { get; set; }

		public InternalProductTypes ProductTypes { get; set; }
		public string  ParentFastCode{ get; set; }
		public Guid ProductId { get; set; }
	}
}
