/*
 * Message-only exception, a separate type from ApplicationConfigurationException so that each can
 * be caught on its own.
 */
using System;

namespace Entities.Exceptions
{
    public class CalvaraConfigurationException : Exception
    {
        public CalvaraConfigurationException(string message)
            : base(message)
        {
        }
    }
}
