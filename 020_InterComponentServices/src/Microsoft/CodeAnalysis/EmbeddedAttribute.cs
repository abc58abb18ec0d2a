/*
 * Declares an empty internal sealed attribute type in the Microsoft.CodeAnalysis namespace.
 */
namespace Microsoft.CodeAnalysis
{
    using System;

    sealed class EmbeddedAttribute : Attribute
    {
    }
}
