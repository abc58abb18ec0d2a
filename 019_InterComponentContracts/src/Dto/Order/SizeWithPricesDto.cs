/*
 * Holds one product size's four prices, each matched by a flag for whether that size is active
 * under that price.
 */
namespace InterComponentContracts.Dto.Order
{
	public class SizeWithPricesDto
	{
		public string ProductSizeName { get; set; }
		public int DefaultPrice { get; set; }
		public int OutsourcePrice { get; set; }
		public int HappyHourPrice { get; set; }
		public int DeliveryPrice { get; set; }

		public bool ActiveInDefault { get; set; }
		public bool ActiveInOutsource { get; set; }
		public bool ActiveInHappy { get; set; }
		public bool ActiveInDelivery { get; set; }
	}
}
