namespace System.Runtime.CompilerServices
{
    /// <summary>Reserved for use by a compiler for tracking metadata.</summary>
    /// <remarks>
    /// This class should not be used by developers in source code.
    /// </remarks>
    #pragma warning disable CA1019 // overloaded constructors provide their parameters to the Flags property
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
    sealed class NullableAttribute : Attribute
    {
        /// <summary>
        /// One byte per type position; a single byte applies to every position.
        /// </summary>
        public readonly byte[] NullableFlags;

        /// <summary>Initializes the attribute with a single byte.</summary>
        /// <param name="value">The value to store.</param>
        public NullableAttribute(byte value)
        {
            // One byte describes the whole type, including any nested type arguments.
            NullableFlags = new byte[] { value };
        }

        /// <summary>Initializes the attribute with an array of bytes.</summary>
        /// <param name="value">The value to store.</param>
        public NullableAttribute(byte[] value)
        {
            // The array is stored as given and is not copied.
            NullableFlags = value;
        }
    }
}
