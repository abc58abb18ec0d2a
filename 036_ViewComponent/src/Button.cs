/*
 * Maps an XML document of button restrictions for XmlSerializer: a root of repeated Button
 * elements, each identified by its name attribute and holding a list of string entries under
 * HiddenOnTerminals.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ViewComponent
{
    [XmlRoot(ElementName = "Buttons")]
    public class ButtonsRestriction
    {
        [XmlElement(ElementName = "Button")]
        public List<ButtonRestriction> Buttons { get; set; }
    }

    [XmlRoot(ElementName = "Button")]
    public class ButtonRestriction
    {
        [XmlElement(ElementName = "HiddenOnTerminals")]
        public HiddenOnTerminals HiddenOnTerminals { get; set; }

        /// <summary>
        /// The XML name attribute is read into and written from the property called id.
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public string id { get; set; }
    }

    [XmlRoot(ElementName = "HiddenOnTerminals")]
    public class HiddenOnTerminals
    {
        [XmlElement(ElementName = "string")] public List<string> CashTypesName { get; set; }
    }
}
