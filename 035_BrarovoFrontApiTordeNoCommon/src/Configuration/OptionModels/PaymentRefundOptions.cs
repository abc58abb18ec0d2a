/*
 * Maps a Section element to refund rules. Each Param child becomes a PaymentRefundParam that pairs
 * a source payment type with the payment type used for the refund.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    [XmlRoot("Section")]
    public class PaymentRefundOptions
    {
        [XmlElement("Param")]
        public List<PaymentRefundParam> PaymentRefunds { get; set; } = new List<PaymentRefundParam>();
    }

    /// <summary>
    /// All three attributes are strings, so a missing attribute leaves null rather than failing
    /// deserialization.
    /// </summary>
    public class PaymentRefundParam
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("sourcePaymentType")]
        public string SourcePaymentType { get; set; }

        [XmlAttribute("refundPaymentType")]
        public string RefundPaymentType { get; set; }
    }
}
