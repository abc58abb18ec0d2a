using System;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.Attributes
{
    /// <summary>
    /// Помечает свойства-объекты, которые агрегируются в сущность, которую отобразит пользователю конфигуратор,
    /// причем это должно делать именно свойсто, не отдельные подсвойства.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class CriticalPropsForShowInUiAttribute : Attribute { }
}
