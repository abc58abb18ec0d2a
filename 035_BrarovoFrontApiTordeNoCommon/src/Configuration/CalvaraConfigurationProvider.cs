/*
 * Loads one XML settings document when the provider is constructed and reads named sections out of
 * it on demand. Every lookup goes through GetSectionElements, which finds the single Section
 * element under the Settings root whose name attribute matches. GetSection fills a new T property
 * by property from the section's name/value children. GetComplexSection hands the whole section
 * element to an XML deserializer. GetArray returns the value attribute of every child. A missing
 * section yields default properties, null or an empty array, while a duplicated section name
 * throws.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration
{
    public class CalvaraConfigurationProvider : ICalvaraConfigurationProvider
    {
        /// <summary>
        /// Parsed once in the constructor and shared by all lookups, so changes made to the file
        /// afterwards are not seen.
        /// </summary>
        private readonly XDocument settingsTree;

        public CalvaraConfigurationProvider(string pathToXml, ILogger logger)
        {
            if (string.IsNullOrWhiteSpace(pathToXml))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(pathToXml));
            }

            settingsTree = XDocumentExtensions.LoadWithLogging(pathToXml, logger);
        }

        public T GetSection<T>(string sectionName) where T : new()
        {
            if (string.IsNullOrWhiteSpace(sectionName))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(sectionName));
            }

            var targetSection = GetSectionElements(sectionName);
            var section = new T();

            // A missing section makes this loop run zero times, so the caller gets a T whose
            // properties all keep their defaults.
            foreach (var element in targetSection?.Elements() ?? Enumerable.Empty<XElement>())
            {
                var name = element.Attribute("name")?.Value;
                var value = element.Attribute("value")?.Value;

                if (name != null && value != null)
                {
                    // The attribute name must match a public property name exactly, including
                    // letter case; an unknown name is skipped without error.
                    var prop = typeof(T).GetProperty(name);
                    if (prop != null)
                    {
                        var converter = TypeDescriptor.GetConverter(prop.PropertyType);
                        // A value the converter rejects, such as "abc" for an int property, is
                        // skipped and the property keeps its previous value.
                        if (converter.IsValid(value))
                        {
                            var convertedValue = converter.ConvertFromInvariantString(value);
                            prop.SetValue(section, convertedValue);
                        }
                    }
                }
            }

            return section;
        }

        public T GetComplexSection<T>(string sectionName) where T : class
        {
            if (string.IsNullOrWhiteSpace(sectionName))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(sectionName));
            }

            var targetSection = GetSectionElements(sectionName);
            T section;

            try
            {
               // Any exception from the helper, whatever its cause, is swallowed here and null is
               // returned, so callers must check for null.
               section = XmlSerializerHelper.Deserialize<T>(targetSection);
            }
            catch (Exception)
            {
                // ignored
                section = null;
            }

            return section;
        }

        private XElement GetSectionElements(string sectionName)
        {
            if (string.IsNullOrWhiteSpace(sectionName))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(sectionName));
            }

            // A document with no Settings element makes this null, which is then handled the same
            // as finding no matching section.
            var matchingSections = settingsTree.Element("Settings")?
                .Elements("Section")
                .Where(s => s.Attribute("name")?.Value == sectionName)
                .ToList();

            if (matchingSections == null || !matchingSections.Any())
            {
                return null;
            }

            // When two sections share a name, the lookup throws rather than picking one of them.
            if (matchingSections.Count > 1)
            {
                throw new ArgumentException($"More than one section with the name '{sectionName}' was found.");
            }

            return matchingSections.Single();
        }

       

        public string[] GetArray(string sectionName)
        {
            var targetSection = GetSectionElements(sectionName);
            // Sized to the child count; children without a value attribute become null entries, so
            // three children with one lacking value give a three-item array containing one null.
            var section = new string[targetSection != null ? targetSection.Elements().Count() : 0];

            if (targetSection != null && targetSection.Elements().Any())
            {
                section = targetSection
                    .Elements()
                    .Select(element => element.Attribute("value")?.Value)
                    .ToArray();
            }

            return section;
        }
    }
}
