/*
 * Checks that a raw configuration string is non-blank and convertible to a target type, throwing
 * on the first failure. The two overloads differ only in taking the type from a property or
 * directly.
 */
using Brarovo.Front.Api.TordeNo.Configuration.Exceptions;
using System;
using System.ComponentModel;
using System.Reflection;

namespace Brarovo.Front.Api.TordeNo.Configuration.Validators
{
	internal static class ParamValidator
	{
		public static void Validate(PropertyInfo property, string value)
		{
			if (string.IsNullOrWhiteSpace(value))
				throw new ParamValueIsNullOrWhiteSpace(property.Name);

			// Convertibility is decided by the type's TypeDescriptor converter: for an int
			// property "12" passes and "abc" throws.
			if (!TypeDescriptor.GetConverter(property.PropertyType).IsValid(value))
				throw new ParamValueNotConvertableException(property, value);
		}

		public static void Validate(Type type, string value)
		{
			if (string.IsNullOrWhiteSpace(value))
				throw new ParamValueIsNullOrWhiteSpace(type.Name);

			if (!TypeDescriptor.GetConverter(type).IsValid(value))
				throw new ParamValueNotConvertableException(type, value);
		}
	}
}
