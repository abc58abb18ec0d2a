/*
 * Declares the marker type the C# compiler needs for init-only setters.
 */
namespace System.Runtime.CompilerServices
{
    internal sealed class IsExternalInit
    {
    }
}
