/*
 * Maps a Section element to a list of non-fiscal payment entries, one per Param child, taking each
 * entry's fields from the name, paymentType and associatedScreen attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Brarovo.Front.Api.TordeNo.Common.Configuration.Attributes;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    public class NonFiscalPaymentsOption
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("paymentType")]
        public string PaymentType { get; set; }

        [XmlAttribute("associatedScreen")]
        [IgnorePropsForValidation]
        public string AssociatedScreen { get; set; }
    }

    [XmlRoot("Section")]
    public class NonFiscalPaymentsOptions
    {
        [XmlElement("Param")]
        public List<NonFiscalPaymentsOption> PaymentsOption { get; set; } = new List<NonFiscalPaymentsOption>();
    }
}
