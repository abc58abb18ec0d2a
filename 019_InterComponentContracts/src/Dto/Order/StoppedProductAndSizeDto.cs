/*
 * Pairs a product with the name of one stopped size.
 */
namespace InterComponentContracts.Dto.Order
{
	public class StoppedProductAndSizeDto
	{
		public ProductDto Product { get; set; }
		public string StopedProductSizeName { get; set; }
	}
}
