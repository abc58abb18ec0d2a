// Stand-in for the cash-register host's API: the code annotation it ships.
using System;

namespace Brarovo.Front.Api.Attributes.JetBrains
{
    /// <summary>
    /// Marks a value that is never null.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
