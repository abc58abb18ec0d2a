/*
 * Plain string names for order types that GetSection can fill by exact property name.
 */
namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    public class OrderTypeNames
    {
        public string InName { get; set; }

        public string OutName { get; set; }

        public string DeliveryByCourierName { get; set; }

        public string DeliveryPickupName { get; set; }

        public string AutoOrderName { get; set; }
    }
}
