/*
 * Maps a combo size to a product size, with an integer price, an active flag and a sequence
 * number.
 */
namespace InterComponentContracts.Dto.Combo
{
	public class ComboSizeMapItemDto
    {
        public ComboSizeMapItemDto()
        {
        }

        ///order of elements
        public int SequenceId { get; set; }

        public string ComboSize { get; set; }

        public int Price { get; set; }

        public string ProductSize { get; set; }

        public bool Active { get; set; }
    }
}
