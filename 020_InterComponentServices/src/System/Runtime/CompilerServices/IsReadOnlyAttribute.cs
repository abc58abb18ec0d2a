namespace System.Runtime.CompilerServices
{
    /// <summary>Reserved for use by a compiler for tracking metadata.</summary>
    /// <remarks>
    /// This class should not be used by developers in source code.
    /// </remarks>
    sealed class IsReadOnlyAttribute : Attribute
    {
    }
}
