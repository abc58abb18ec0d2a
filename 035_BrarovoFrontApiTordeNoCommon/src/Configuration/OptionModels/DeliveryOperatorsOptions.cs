/*
 * Root type for a deserialized Section element; each Param child becomes one DeliveryOperator in
 * Operators.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    [XmlRoot("Section")]
    public class DeliveryOperatorsOptions
    {
        /// <summary>
        /// Starts as an empty list, so a section with no Param children still gives a non-null
        /// collection.
        /// </summary>
        [XmlElement("Param")]
        public List<DeliveryOperator> Operators { get; set; } = new List<DeliveryOperator>();
    }
}
