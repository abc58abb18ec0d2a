/*
 * Checks a settings XML file against the shape of the Settings type by reflection. It first runs
 * the well-formed check and stops there if that check reports anything. Otherwise, each Settings
 * property not marked with IgnorePropsForValidation must have a Section element whose name
 * attribute equals the property name. For array properties, every Param value is converted to the
 * element type. For other sections, each sub-property is matched to a Param by name, and List<T>
 * properties check every Param's attributes against T's properties. Each problem is logged as a
 * warning and added to the returned list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.Attributes;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Configuration.Interfaces;
using Brarovo.Front.Api.TordeNo.Configuration.Models;

namespace Brarovo.Front.Api.TordeNo.Configuration.Validators
{
    public class SettingsFileValidator : IConfigFileValidator
    {
        #region Поля

        private readonly ILogger logger;
        private readonly string filePath;
        private readonly IConfigFileValidator xmlValidator;

        #endregion

        #region Конструктор

        public SettingsFileValidator(ILogger logger, string filePath)
        {
            // A blank path is rejected before the logger is checked, so with both invalid the
            // ArgumentException wins.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(filePath));
            }
            this.filePath = filePath;
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // The flag is true, so a missing or unreadable settings file is reported as Critical.
            xmlValidator = new XmlFileWellFormedValidator(logger, filePath, true);
        }
        #endregion

        #region Методы

        /// <summary>
        /// Проверка всего файла
        /// </summary>
        /// <returns>ValidationResult список ошибок конфигов, если список пуст - файл целиком в норме</returns>
        public List<ValidationResult> Validate()
        {
            // The list from the well-formed check becomes the accumulator for all later findings.
            List<ValidationResult> paramErrors = xmlValidator.Validate();
            // Returning here keeps a missing or broken file from being loaded again below.
            if (paramErrors.Any())
                return paramErrors;

            // The file is loaded again for the structural pass. Descendants finds Section elements
            // at any depth, not only under the root.
            List<XElement> xmlSections = XDocumentExtensions.LoadWithLogging(filePath, logger).Descendants("Section").ToList();
            // Every public Settings property, minus the ignored ones, is expected to appear as a
            // section.
            List<PropertyInfo> properties = typeof(Settings).GetProperties().Where(param => param.CustomAttributes.All(a => a.AttributeType != typeof(IgnorePropsForValidationAttribute))).ToList();

            foreach (var sectionProperty in properties)
            {
                // The match is exact and case-sensitive. A Section without a name attribute casts
                // to null and never matches, and with duplicate names only the first is used.
                var xmlSection = xmlSections.FirstOrDefault(xs => (string)xs.Attribute("name") == sectionProperty.Name);

                if (xmlSection == null)
                {
                    logger.Warn("Секция {@SectionName} не найден в файле конфигурации {@FilePath}'.", sectionProperty.Name, filePath);
                    // Severity comes from the section property's own CriticalPropsForShowInUi
                    // attribute.
                    paramErrors.Add(new ValidationResult(ExceptionType.SectionMissing, GetExceptionType(sectionProperty), $"Секция {sectionProperty.Name} не найдена в файле конфигурации {Path.GetFileName(filePath)}.", filePath));
                    // A missing section adds one result, and its parameters are not checked
                    // individually.
                    continue;
                }

                // These are the section type's public properties, minus the ignored ones; each is
                // expected as a Param.
                var subProperties = sectionProperty.PropertyType.GetProperties().Where(param => param.CustomAttributes.All(a => a.AttributeType != typeof(IgnorePropsForValidationAttribute))).ToList();
                // Param elements are collected at any depth below this Section.
                var xmlParams = xmlSection.Descendants("Param").ToList();

                if (sectionProperty.PropertyType.IsArray)
                {
                    ValidateArraySection(sectionProperty, xmlParams, paramErrors);
                }
                else
                {
                    ValidateSection(subProperties, xmlParams, paramErrors);
                }
            }

            return paramErrors;
        }

        private void ValidateArraySection(PropertyInfo sectionProperty, List<XElement> xmlParams, List<ValidationResult> paramErrors)
        {
            // For a string[] property, for example, each value is checked against string.
            Type elementType = sectionProperty.PropertyType.GetElementType();

            foreach (var xmlParam in xmlParams)
            {
                // A missing attribute yields null. A null name only affects the message, while a
                // null value is passed on to ParamValidator as is.
                string valueName = xmlParam.Attribute("name")?.Value;
                string paramValue = xmlParam.Attribute("value")?.Value;

                try
                {
                    ParamValidator.Validate(elementType, paramValue);
                }
                catch (Exception ex)
                {
                    logger.Warn("В параметре массива {@Parameter} ошибка: {@Error}", valueName, ex.Message);
                    paramErrors.Add(new ValidationResult(ExceptionType.ParameterInvalid, GetExceptionType(sectionProperty), string.Format(CriticalMessages.MissingValueAttributeForParam, valueName, Path.GetFileName(filePath)), filePath));
                }
            }
        }

        private void ValidateSection(List<PropertyInfo> subProperties, List<XElement> xmlParams, List<ValidationResult> errors)
        {
            foreach (var param in subProperties)
            {
                // Only List<T> takes the collection path; other generic types and arrays are
                // checked as single values.
                if (param.PropertyType.IsGenericType && param.PropertyType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    ValidateCollectionParams(xmlParams, errors, param);
                }
                else
                {
                    ValidateSingleParam(xmlParams, errors, param);
                }
            }
        }

        private void ValidateSingleParam(List<XElement> xmlParams, List<ValidationResult> errors, PropertyInfo param)
        {
            // The first Param whose name attribute equals the property name, compared
            // case-sensitively, is used.
            var xmlParam = xmlParams.FirstOrDefault(x => (string)x.Attribute("name") == param.Name);
            var exceptionLevel = GetExceptionType(param);

            // A missing Param adds a ParameterMissing result, and no value check is made for it.
            if (xmlParam == null)
            {
                string message = string.Format(CriticalMessages.MissingRequiredParameter, param.Name, Path.GetFileName(filePath));
                logger.Warn(message);
                errors.Add(new ValidationResult(ExceptionType.ParameterMissing, exceptionLevel, message, filePath));
                return;
            }

            ValidateParam(errors, param, xmlParam, exceptionLevel);
        }

        private void ValidateCollectionParams(List<XElement> xmlParams, List<ValidationResult> paramErrors, PropertyInfo param)
        {
            // These are the item type T of List<T> and its public properties, minus the ignored
            // ones.
            var itemProperties = param.PropertyType
                                       .GetGenericArguments()[0]
                                       .GetProperties()
                                       .Where(p => p.CustomAttributes.All(a => a.AttributeType != typeof(IgnorePropsForValidationAttribute)))
                                       .ToList();

            // Every Param element of the section is checked as one list item, whatever its name.
            foreach (var xElement in xmlParams)
            {
                ValidateComplexParam(paramErrors, xElement, itemProperties);
            }
        }

        private void ValidateComplexParam(List<ValidationResult> paramErrors, XElement xElement, List<PropertyInfo> itemProperties)
        {
            // The attribute lookup ignores case. Two attributes whose names differ only in case
            // collide here, and ToDictionary then throws out of Validate.
            var attributeValues = xElement.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value, StringComparer.OrdinalIgnoreCase);

            foreach (PropertyInfo tParamProperty in itemProperties)
            {
                // Because of the comparer, the lookup ignores case anyway: a property Price
                // matches an attribute named price or PRICE.
                if (attributeValues.TryGetValue(tParamProperty.Name.ToLower(), out string attributeValue))
                {
                    try
                    {
                        ParamValidator.Validate(tParamProperty, attributeValue);
                    }
                    catch (Exception ex)
                    {
                        logger.Warn("В параметре {@Property} содержится ошибка: {@Error}", tParamProperty.Name, ex.Message);
                        // Item findings are always NonCritical, whatever attributes the property
                        // carries.
                        paramErrors.Add(new ValidationResult(ExceptionType.ParameterInvalid, ExceptionLevel.NonCritical, string.Format(CriticalMessages.MissingValueAttributeForParam, tParamProperty.Name, Path.GetFileName(filePath)), filePath));
                    }
                }
                else
                {
                    logger.Warn("Ошибка в параметре: {@Property}", tParamProperty.Name);
                    // An absent attribute produces the same kind, level and message as an
                    // unconvertible one.
                    paramErrors.Add(new ValidationResult(ExceptionType.ParameterInvalid, ExceptionLevel.NonCritical, string.Format(CriticalMessages.MissingValueAttributeForParam, tParamProperty.Name, Path.GetFileName(filePath)), filePath));
                }
            }
        }

        private void ValidateParam(List<ValidationResult> errors, PropertyInfo param, XElement xmlParam, ExceptionLevel exceptionLevel)
        {
            try
            {
                // Casting a missing value attribute gives null, which is passed to the validator.
                ParamValidator.Validate(param, (string)xmlParam.Attribute("value"));
            }
            catch (Exception ex)
            {
                logger.Warn("В параметре {@Parameter} содержится ошибка: {@Error}", param.Name, ex.Message);
                errors.Add(new ValidationResult(ExceptionType.ParameterInvalid, exceptionLevel, string.Format(CriticalMessages.MissingValueAttributeForParam, param.Name, Path.GetFileName(filePath)), filePath));
            }
        }

        /// <summary>
        /// This returns a severity, not a kind: Critical only when the property is marked with
        /// CriticalPropsForShowInUi.
        /// </summary>
        private static ExceptionLevel GetExceptionType(PropertyInfo property)
        {
            return Attribute.IsDefined(property, typeof(CriticalPropsForShowInUiAttribute))
                ? ExceptionLevel.Critical
                : ExceptionLevel.NonCritical;
        }

        #endregion
    }

}
