/*
 * Exception types for configuration parameters whose value is blank or cannot be converted. Each
 * one builds its message from the parameter name, the target type name and, for conversion
 * failures, the raw value.
 */
using System;
using System.Reflection;

namespace Brarovo.Front.Api.TordeNo.Configuration.Exceptions
{
    /// <summary>
    /// В Value установлены недопустимые данные
    /// </summary>
    public class ParamValueIsNullOrWhiteSpace : Exception
    {
        public ParamValueIsNullOrWhiteSpace(string propertyName) : base($"В параметре {propertyName} не задан  Value или пустой пробел.")
        {
        }
    }
    public class ParamValueNotConvertableException : Exception
    {
        public ParamValueNotConvertableException(PropertyInfo property, string value) : base($"Не удалось привести значение '{value}' к типу '{property.PropertyType.Name}' у параметра '{property.Name}'.")
        {
        }

        /// <summary>
        /// This overload is for when only the target type is known, so the message names no
        /// property.
        /// </summary>
        public ParamValueNotConvertableException(Type type, string value) : base($"Значение '{value}' не может быть преобразовано в тип {type.Name}")
        {
        }
    }
}
