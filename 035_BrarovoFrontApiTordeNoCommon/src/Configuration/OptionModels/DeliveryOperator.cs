/*
 * Holds one delivery operator entry that XmlSerializer maps from the attributes of a Param
 * element, with each property bound to the attribute named in its XmlAttribute.
 */
using System.Xml.Serialization;
using Brarovo.Front.Api.TordeNo.Common.Configuration.Attributes;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    public class DeliveryOperator
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlAttribute("guest")]
        public string Guest { get; set; }

        [XmlAttribute("clientPhoneNumber")]
        public string ClientPhoneNumber { get; set; }

        [XmlAttribute("deliveryOriginName")]
        public string DeliveryOriginName { get; set; }

        [XmlAttribute("paymentTypeName")]
        public string PaymentTypeName { get; set; }

        [XmlAttribute("orderNumberPrefix")]
        [IgnorePropsForValidation]
        public string OrderNumberPrefix { get; set; }

        /// <summary>
        /// Bound to an int, so a non-integer attribute makes deserialization of the whole section
        /// fail, and an absent attribute leaves 0.
        /// </summary>
        [XmlAttribute("orderNumberLength")]
        public int OrderNumberLength { get; set; }
    }
}
