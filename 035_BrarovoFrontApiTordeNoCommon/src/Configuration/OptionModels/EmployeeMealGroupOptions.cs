/*
 * Maps a Section element to a list of name/integer pairs, one EmployeeMealGroupOption per Param
 * child, read from its name and value attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    public class EmployeeMealGroupOption
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// A value attribute that is not an integer fails deserialization.
        /// </summary>
        [XmlAttribute("value")]
        public int Value { get; set; }
    }

    [XmlRoot("Section")]
    public class EmployeeMealGroupOptions
    {
        [XmlElement("Param")]
        public List<EmployeeMealGroupOption> Operators { get; set; }
    }
}
