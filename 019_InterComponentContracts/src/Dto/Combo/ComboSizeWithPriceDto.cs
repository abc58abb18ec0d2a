/*
 * Pairs a combo size name with an externally calculated integer price.
 */
namespace InterComponentContracts.Dto.Combo
{
    public class ComboSizeWithPriceDto
    {
        public ComboSizeWithPriceDto()
        {
        }

        public string ComboSizeName { get; set; }

        public int ExternalCalculatedPrice { get; set; }
    }
}
