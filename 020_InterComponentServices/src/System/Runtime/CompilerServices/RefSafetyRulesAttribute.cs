namespace System.Runtime.CompilerServices
{
    /// <summary>Reserved for use by a compiler for tracking metadata.</summary>
    /// <remarks>
    /// This class should not be used by developers in source code.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    sealed class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// Tells the compiler which ref safety rules the module was built with.
        /// </summary>
        public readonly int Version;

        public RefSafetyRulesAttribute(int version)
        {
            Version = version;
        }
    }
}
