/*
 * Works with the config manager client for the component: it waits for the manager to pass a
 * health check, compares the local configuration revision with the actual one, and downloads a
 * revision into a zip file. CheckVersion reads the revision from the root of the local XML file
 * and, when the client reports a higher one, calls PrepareNewConfigurationData, which is also the
 * method a normal download request ends in. That method fetches the bytes, writes them to a temp
 * zip named after the revision, reads the file back, reports its path and marks the update state.
 * Exceptions from file and XML access are not caught here and propagate to the caller.
 */
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using Brarovo.Front.Api.TordeNo.Common;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;

// ReSharper disable NotResolvedInText

namespace ConfigurationDataComponent
{
    public class ConfigurationDataWorker
    {
        /// <summary>
        /// Attribute on the root element of the local file that holds its revision as an integer.
        /// </summary>
        private const string RootRevisionAttributeName = "revision";

        private readonly string buttonsProductFileName;
        private readonly LightningConfigManagerClient client;
        private readonly ConfigUpdateStateService configUpdateStateService;
        private readonly string configurationDirectoryPath;
        private readonly ILogger log;
        private readonly string tempDirectoryName;
        /// <summary>
        /// Total seconds the availability wait may take; the constructor rejects zero and negative
        /// values.
        /// </summary>
        private readonly int timeoutInSeconds;

        public ConfigurationDataWorker(
            ILogger log,
            LightningConfigManagerClient client,
            ConfigUpdateStateService configUpdateStateService,
            int healthChecksTimeout,
            string configurationDirectoryPath,
            string tempDirectoryName,
            string buttonsProductFileName)
        {
            if (healthChecksTimeout <= 0)
            {
                throw new ArgumentOutOfRangeException("healthChecksTimeout");
            }

            if (string.IsNullOrWhiteSpace(configurationDirectoryPath))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", "configurationDirectoryPath");
            }

            if (string.IsNullOrWhiteSpace(tempDirectoryName))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", "tempDirectoryName");
            }

            if (string.IsNullOrWhiteSpace(buttonsProductFileName))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", "buttonsProductFileName");
            }

            this.client = client ?? throw new ArgumentNullException("client");
            this.log = log ?? throw new ArgumentNullException("log");
            this.configUpdateStateService = configUpdateStateService;

            timeoutInSeconds = healthChecksTimeout;

            this.configurationDirectoryPath = configurationDirectoryPath;
            this.tempDirectoryName = tempDirectoryName;
            this.buttonsProductFileName = buttonsProductFileName;
        }

        public void CheckVersion()
        {
            int currentVersion = GetCurrentConfigurationDataVersion();
            int actualVersion = client.TryGetActualRevisionNumber();

            log.Info("Current revision {0}, actual was {1}.", currentVersion.ToString(), actualVersion.ToString());
            // An actual revision of zero or below counts as unknown. Otherwise a download happens
            // only when the server is strictly ahead: current 7 and actual 9 downloads 9, and
            // current -1 from a missing file with actual 3 downloads 3.
            if (actualVersion <= 0 || currentVersion >= actualVersion)
            {
                log.Info("Current version is actual.");
                return;
            }

            client.TrySendReport(new ConsumerReportRequestDto(
                actualVersion,
                ConsumerReportTypeDto.Warning,
                "Получение данных при инициализации системы."));
            PrepareNewConfigurationData(actualVersion);
        }

        public bool WaitLightningConfigManagerInit()
        {
            log.Debug("Waiting Lightning Config Manager available ...");

            Stopwatch stopwatch = Stopwatch.StartNew();

            // Polls the health check and sleeps at most five seconds between tries. With a 12
            // second timeout, tries fall at about 0, 5 and 10 seconds, the last sleep is 2
            // seconds, and the method returns false.
            while (stopwatch.Elapsed.TotalSeconds < timeoutInSeconds)
            {
                if (client.HealthChecks())
                {
                    log.Debug("Lightning Config Manager is available!");
                    return true;
                }

                // Recomputed after the health check because the check itself uses time. Without
                // the break, a negative sleep time could be passed to Thread.Sleep.
                double secLeft = timeoutInSeconds - stopwatch.Elapsed.TotalSeconds;
                if (secLeft <= 0)
                {
                    break;
                }

                double timeout = Math.Min(5, secLeft);
                log.Debug("Lightning Config Manager is currently unavailable. Next try in {0} seconds.", timeout);
                Thread.Sleep(TimeSpan.FromSeconds(timeout));
            }

            log.Debug("Timeout reached. Lightning Config Manager is unavailable.");
            return false;
        }

        /// <summary>
        /// A missing file returns -1, which CheckVersion treats as older than any positive actual
        /// revision. A malformed file makes Load throw.
        /// </summary>
        private int GetCurrentConfigurationDataVersion()
        {
            string filePath = Path.Combine(configurationDirectoryPath, buttonsProductFileName);
            if (!File.Exists(filePath))
            {
                log.Warn("Could not found the configuration file. {@BtnFilePath}", filePath);
                return -1;
            }

            var doc = new XmlDocument();
            doc.Load(filePath);

            return ParseRevision(doc);
        }

        /// <summary>
        /// A document with no root, or a root whose revision attribute is missing or not an
        /// integer, gives -1.
        /// </summary>
        private int ParseRevision(XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;
            if (root == null)
            {
                return -1;
            }

            if (!int.TryParse(root.GetAttribute(RootRevisionAttributeName), out int revisionNumber))
            {
                return -1;
            }

            return revisionNumber;
        }

        /// <summary>
        /// Подготовка к скачиванию/скачивание новых конфигурационных данных.
        /// </summary>
        /// <param name="revisionNumber">Номер новой ревизии конфигурации.</param>
        public bool PrepareNewConfigurationData(int revisionNumber)
        {
            log.Debug("Prepare new configuration data with the revision: {@RevisionNumber}", revisionNumber);

            const string msg = "TryGetConfigurationData";
            log.Trace("Calling {Method}", msg);
            byte[] data = client.TryGetConfigurationData(revisionNumber);
            // A length of -1 in the log stands for a null result.
            log.Trace("Finished {Method}, length={Length}", msg, data?.Length ?? -1);

            // Null and empty data are both treated as no data: the case is reported as an error
            // and nothing is written.
            if (data == null || data.Length == 0)
            {
                string message = CriticalMessages.EmptyConfigurationData;
                log.Warn(message);
                client.TrySendReport(new ConsumerReportRequestDto(
                    revisionNumber,
                    ConsumerReportTypeDto.Error,
                    message));
                return false;
            }

            // The file is named after the revision, so revision 42 gives 42.zip in
            // tempDirectoryName, and a repeat download of the same revision replaces the earlier
            // file.
            string file = string.Format("{0}.zip", revisionNumber);
            var zipFile = new FileInfo(Path.Combine(tempDirectoryName, file));

            if (zipFile.Exists)
            {
                log.Warn("File {0} exists. Trying to delete existing file.", zipFile.FullName);
                zipFile.Delete();
            }

            log.Debug("Trying to write {0}", zipFile.FullName);
            File.WriteAllBytes(zipFile.FullName, data);

            log.Trace("Try to control read data...");
            // Reads the whole file back to check that something landed on disk; only an empty read
            // fails the check.
            if (File.ReadAllBytes(zipFile.FullName).Length == 0)
            {
                string message = CriticalMessages.ConfigurationVerificationReadError;
                log.Warn(message);
                client.TrySendReport(new ConsumerReportRequestDto(
                    revisionNumber,
                    ConsumerReportTypeDto.Error,
                    message));
                return false;
            }

            log.Trace("Data was successfully read.");

            client.TrySendReport(new ConsumerReportRequestDto(
                revisionNumber,
                ConsumerReportTypeDto.Info,
                $"Путь к загруженным конфигурационным файлам: \"{zipFile}\""));

            // Reached only after the write and read-back succeed, so every false return leaves the
            // update state untouched.
            configUpdateStateService.SetState(true, revisionNumber);

            return true;
        }
    }
}
