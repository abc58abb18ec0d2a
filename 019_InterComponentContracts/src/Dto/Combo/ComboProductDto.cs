/*
 * Describes one combo product by number and name, with its size mappings; Name, SizeMap and the
 * forbidden modifier codes start non-null, while Number starts null.
 */
using System;
using System.Collections.Generic;

namespace InterComponentContracts.Dto.Combo
{
	public class ComboProductDto
    {
        public ComboProductDto()
        {
        }

        public string Number { get; set; }

        public string Name { get; set; } = string.Empty;

        public List<ComboSizeMapItemDto> SizeMap { get; set; } = new List<ComboSizeMapItemDto>();

		//всегда инициализирован. пустой массив, если дсотупен для всех модификаторов.
		public string[] ForbiddenModifiersCodes { get; set; } = Array.Empty<string>();
	}
}
