using System;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.Attributes
{
    /// <summary>
    /// Свойство помеченное данным атрибутом не будет участвовать в валидации.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnorePropsForValidationAttribute : Attribute { }
}
