using System;
using System.Xml.Linq;
using NLog;

namespace Brarovo.Front.Api.TordeNo.Common
{
    public static class XDocumentExtensions
    {
        /// <summary>
        /// Loads an XML file; a missing or malformed file is logged with its path and the error is rethrown.
        /// </summary>
        public static XDocument LoadWithLogging(this string path, ILogger logger)
        {
            try
            {
                return XDocument.Load(path);
            }
            catch (Exception ex)
            {
                logger?.Error(ex, "Could not load XML file {@Path}", path);
                throw;
            }
        }
    }
}
