namespace System.Runtime.CompilerServices
{
    /// <summary>Reserved for use by a compiler for tracking metadata.</summary>
    /// <remarks>
    /// This class should not be used by developers in source code.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    sealed class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// The default nullability for members in this scope when they carry no NullableAttribute
        /// of their own.
        /// </summary>
        public readonly byte Flag;

        /// <summary>Initializes the attribute.</summary>
        /// <param name="value">The value to store.</param>
        public NullableContextAttribute(byte value)
        {
            Flag = value;
        }
    }
}
