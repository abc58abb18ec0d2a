/*
 * Pairs a combo size with a product article and size, as unchecked strings.
 */
namespace InterComponentContracts.Dto.Combo
{
	public class ComboDefaultProductDto
    {
        public string ComboSize { get; set; }

        public string ProductArticle { get; set; }
		        
        public string ProductSize { get; set; }
    }
}
