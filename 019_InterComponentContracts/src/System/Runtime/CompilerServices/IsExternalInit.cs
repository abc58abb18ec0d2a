/*
 * Defining this type lets the compiler accept init-only setters where the framework lacks it.
 */
namespace System.Runtime.CompilerServices
{
    internal sealed class IsExternalInit
    {
    }
}
