/*
 * Plain string names of price categories that GetSection can fill by exact property name.
 */
namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    public class PriceCategories
    {
        public string Default { get; set; }

        public string OutsourceDinner { get; set; }

        public string HappyHour { get; set; }

        public string Delivery { get; set; }
    }
}
