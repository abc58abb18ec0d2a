/*
 * Defines two exceptions for magnetic stripe reader failures: a null reader instance, or no reader
 * matching a logical name.
 */
using System;

namespace Brarovo.Front.Api.DevicesService {

    public class MagnetStripReaderInstanceWasNullException : Exception {
        /// <summary>
        /// Sets no custom message, so the base Exception default text applies.
        /// </summary>
        public MagnetStripReaderInstanceWasNullException() { }
    }

    public class MagnetStripReaderNotFoundException : Exception {
        public MagnetStripReaderNotFoundException(String deviceLogicalName) : base($"Could not found MSR by name: '{deviceLogicalName}'.") { }
    }
}
