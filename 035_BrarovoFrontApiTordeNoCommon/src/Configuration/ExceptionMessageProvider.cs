/*
 * Builds a process-wide message lookup from an XML file whose Settings element holds
 * InternalException and ExternalException lists of Param name/value pairs. Initialize must run
 * before GetInternalString. It creates the single instance under a lock, and later calls, even
 * with another path, change nothing. Loading checks every Param, throwing on a blank name or
 * value, and fills two case-insensitive dictionaries that the static getters read.
 * GetInternalString throws when no instance exists and returns an empty string for unknown keys,
 * while TryGetLocalizedString reports false in both cases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration
{
    public class ExceptionMessageProvider
    {
        private readonly ILogger logger;
        private static readonly object Lock = new object();
        private static ExceptionMessageProvider _instance;
        /// <summary>
        /// Keys compare ignoring case, so "ErrorX" and "errorx" address the same entry.
        /// </summary>
        private readonly Dictionary<string, string> internalMessages = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> externalMessages = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Private, so instances are only created through Initialize.
        /// </summary>
        private ExceptionMessageProvider(string configPath, ILogger logger)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));

            // Checked first so that a missing file fails with a FileNotFoundException that names
            // the path.
            if (!File.Exists(configPath))
            {
                throw new FileNotFoundException("Message configuration file not found: " + configPath);
            }

            LoadMessages(configPath);
        }

        public static void Initialize(string filePath, ILogger logger)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(filePath));
            }

            // The lock keeps two racing Initialize calls from both creating an instance; the first
            // path to arrive is the one loaded.
            lock (Lock)
            {
                if (_instance == null)
                {
                    _instance = new ExceptionMessageProvider(filePath, logger);
                }
            }
        }

        private void LoadMessages(string configPath)
        {
            var settingsTree = XDocumentExtensions.LoadWithLogging(configPath, logger);
            // A missing section element aborts construction, so _instance stays null and
            // Initialize can be called again.
            var internalExceptions = settingsTree.Element("Settings")?.Element("InternalException")
                ?? throw new InvalidOperationException();
            var externalExceptions = settingsTree.Element("Settings")?.Element("ExternalException")
                ?? throw new InvalidOperationException();
           

            // Internal messages load before external ones; a bad Param in either list throws and
            // no instance is stored.
            LoadInternalExceptions(internalExceptions);
            LoadExternalExceptions(externalExceptions);
        }

        private void LoadExternalExceptions(XElement externalExceptions)
        {
            if (externalExceptions == null)
            {
                throw new InvalidOperationException("Invalid message configuration: Missing Settings/ExternalException element");
            }

            foreach (var param in externalExceptions.Elements("Param"))
            {
                var nameAttribute = param.Attribute("name");
                var valueAttribute = param.Attribute("value");

                // A name that is whitespace only counts as missing, just like an absent attribute.
                if (nameAttribute == null || string.IsNullOrWhiteSpace(nameAttribute.Value))
                {
                    throw new InvalidOperationException("Invalid message configuration: Param element missing 'name' attribute");
                }

                if (valueAttribute == null || string.IsNullOrWhiteSpace(valueAttribute.Value))
                {
                    throw new InvalidOperationException($"Invalid message configuration: Missing value for parameter '{nameAttribute.Value}'");
                }

                // Indexer assignment, so a repeated name in any letter case overwrites the earlier
                // value instead of throwing.
                externalMessages[nameAttribute.Value] = valueAttribute.Value;
            }
        }

        private void LoadInternalExceptions(XElement internalExceptions)
        {
            if (internalExceptions == null)
            {
                throw new InvalidOperationException("Invalid message configuration: Missing Settings/InternalException element");
            }

            foreach (var param in internalExceptions.Elements("Param"))
            {
                var nameAttribute = param.Attribute("name");
                var valueAttribute = param.Attribute("value");

                if (nameAttribute == null || string.IsNullOrWhiteSpace(nameAttribute.Value))
                {
                    throw new InvalidOperationException("Invalid message configuration: Param element missing 'name' attribute");
                }

                if (valueAttribute == null || string.IsNullOrWhiteSpace(valueAttribute.Value))
                {
                    throw new InvalidOperationException($"Invalid message configuration: Missing value for parameter '{nameAttribute.Value}'");
                }

                // Same overwrite rule as for external messages: the last Param with a given name
                // wins.
                internalMessages[nameAttribute.Value] = valueAttribute.Value;
            }
        }

        public static string GetInternalString(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(key));
            }

            // Throws until Initialize has completed successfully at least once.
            if (_instance == null)
            {
                throw new InvalidOperationException("MessageProvider not initialized. Call Initialize() first!");
            }
            // Because loading rejects blank values, an empty string returned here always means the
            // key is absent.
            if (!(_instance.internalMessages.TryGetValue(key, out var message)))
            {
                return string.Empty;
            }
            return message;
        }

        public static bool TryGetLocalizedString(string key, out string localizedString)
        {
            localizedString = string.Empty;

            // A whitespace-only key is not rejected here, but it never matches, because loaded
            // names can't be blank.
            if (string.IsNullOrEmpty(key) || (_instance?.externalMessages == null))return false;
            

            if (_instance.externalMessages.TryGetValue(key, out var value))
            {
                localizedString = value;
                return true;
            }
            
            return false;
        }
    }
}
