/*
 * Groups products for a combo with their defaults, the size names the group is available in, and a
 * name; all three lists start empty.
 */
using System.Collections.Generic;

namespace InterComponentContracts.Dto.Combo
{
    public class ComboGroupDto
    {
        public ComboGroupDto()
        {
        }

        public List<ComboProductDto> Products { get; set; } = new List<ComboProductDto>();

        public List<ComboDefaultProductDto> Defaults { get; set; } = new List<ComboDefaultProductDto>();

		public List<string> AvailableInSizes { get; set; } = new List<string>();

        public string Name { get; set; }
    }
}
