/*
 * Describes a combo by code and name, with lists of size prices and variable groups; both lists
 * start empty rather than null.
 */
using System.Collections.Generic;

namespace InterComponentContracts.Dto.Combo
{
	public class ComboDto
    {
        public ComboDto()
        {
        }

        public string Code { get; set; }

        public string Name { get; set; }

        public List<ComboSizeWithPriceDto> ComboSizeWithPrice { get; set; } = new List<ComboSizeWithPriceDto>();

        public List<ComboGroupDto> VariableGroups { get; set; } = new List<ComboGroupDto>();
    }
}
