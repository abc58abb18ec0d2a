/*
 * Applies a configuration update named by the context id from ConfigUpdateStateService. Handle
 * reports the start to the config manager. It then copies the product assets folder and the
 * configuration folder into a backup for that context. Only after that does it extract the archive
 * named after the context id from the temp folder over the live folders. A failure in either step
 * sends a failure report and rethrows; success sends a report saying the restart is left to an
 * external program. Copying and extraction retry each file on IO errors, and older backups are
 * then pruned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using CommandProcessorComponent.Interfaces;
using Entities.Exceptions;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    public class StartConfigUpdateHandler : IPluginCommandHandler
    {
        /// <summary>
        /// Folder under the LightningFront directory that holds one backup subfolder per context
        /// id.
        /// </summary>
        private const string BackupConfigFolderName = "backup-config";
        private const string ZipExtension = ".zip";

        private readonly ConfigUpdateStateService configUpdateStateService;
        /// <summary>
        /// Receives the extracted .xml entries, flattened to their file names, and is also copied
        /// into each backup.
        /// </summary>
        private readonly string configurationDirectoryPath;
        private readonly LightningConfigManagerClient lightningConfigManagerClient;
        /// <summary>
        /// Root for non-xml archive entries, which keep their archive folder structure here, and
        /// parent of the backup folder.
        /// </summary>
        private readonly string lightningFrontDirectoryPath;
        private readonly ILogger log;
        /// <summary>
        /// The update archive is looked for here as {contextId}.zip, inside a TordeNo folder under
        /// the system temp path.
        /// </summary>
        private readonly DirectoryInfo tempDirectoryInfo;

        public StartConfigUpdateHandler(
            ConfigUpdateStateService configUpdateStateService,
            LightningConfigManagerClient lightningConfigManagerClient,
            ILogger log,
            string configurationDirectoryPath,
            string lightningFrontDirectoryPath)
        {
            // Both paths are checked for null, empty and whitespace before the other dependencies,
            // so a bad path fails with an ArgumentException that names it.
            if (string.IsNullOrWhiteSpace(configurationDirectoryPath))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(configurationDirectoryPath));
            }

            if (string.IsNullOrWhiteSpace(lightningFrontDirectoryPath))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(lightningFrontDirectoryPath));
            }

            this.configUpdateStateService = configUpdateStateService ?? throw new ArgumentNullException(nameof(configUpdateStateService));
            this.lightningConfigManagerClient = lightningConfigManagerClient ?? throw new ArgumentNullException(nameof(lightningConfigManagerClient));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.configurationDirectoryPath = configurationDirectoryPath;
            this.lightningFrontDirectoryPath = lightningFrontDirectoryPath;
            this.tempDirectoryInfo = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "TordeNo"));
        }

        /// <summary>
        /// The context and the command text are not read; what gets applied comes from the state
        /// service's context id and the archive on disk.
        /// </summary>
        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var result = new CommandResult(nameof(StartConfigUpdate));

            // The same id names the backup subfolder, the archive file and every report sent
            // during this run.
            var contextId = this.configUpdateStateService.GetContextData();
            var requestDto = new ConsumerReportRequestDto(contextId, ConsumerReportTypeDto.Begun, "Начало процесса перезапуска LightningFront.");
            // The outcome of TrySendReport is not checked here or in the later reports, so the
            // update goes on whether or not a report gets through.
            this.lightningConfigManagerClient.TrySendReport(requestDto);

            try
            {
                // The backup runs first because extraction overwrites files in the configuration
                // and LightningFront folders; if the backup throws, nothing is extracted.
                this.CreateBackup(contextId);
                this.UnzipConfiguration(contextId);
            }
            catch (Exception)
            {
                // Any exception is reported as Failed and then rethrown unchanged, including the
                // archive size check and an entry that could not be written. The caller sees the
                // original error, and result.Ok is never reached.
                this.lightningConfigManagerClient.TrySendReport(new ConsumerReportRequestDto(
                    contextId,
                    ConsumerReportTypeDto.Failed,
                    "Произошла ошибка при попытке применить новые настройки."));

                throw;
            }

            this.lightningConfigManagerClient.TrySendReport(new ConsumerReportRequestDto(
                contextId,
                ConsumerReportTypeDto.Succeeded,
                "Новая конфигурация успешно установлена. Запуск LightningFront ожидается от внешней программы."));

            result.Ok();

            return result;
        }

        private void CreateBackup(int contextId)
        {
            this.log.TraceMethodStart();

            // A missing product assets folder stops the update with DirectoryNotFoundException
            // before anything is copied.
            var productAssetsDirectoryInfo = new DirectoryInfo(ConfigurationHelper.GetProductAssetsDirectoryFullPath);

            if (!productAssetsDirectoryInfo.Exists)
            {
                throw new DirectoryNotFoundException("Could not find product assets directory. " + productAssetsDirectoryInfo.FullName);
            }

            var backupDirectory = new DirectoryInfo(Path.Combine(this.lightningFrontDirectoryPath, BackupConfigFolderName));
            // Example: for context id 42 the backup lands in <lightningFront>\backup-config\42,
            // with subfolders named after the assets and configuration folders.
            var backupConfigDirectory = backupDirectory.CreateSubdirectory(contextId.ToString());

            // If the folder for this id reports as existing, it is deleted with its contents and
            // recreated, so leftovers from an earlier run with the same id are not mixed into the
            // new backup.
            if (backupConfigDirectory.Exists)
            {
                this.log.Warn("Destination directory {@Directory} already exists, try to delete!", backupConfigDirectory.FullName);
                backupConfigDirectory.Delete(recursive: true);
                backupConfigDirectory.Create();
            }

            // Each source goes into a subfolder carrying its own folder name, which keeps the two
            // trees apart inside the backup.
            this.SavedCopyAllFiles(productAssetsDirectoryInfo, backupConfigDirectory.CreateSubdirectory(productAssetsDirectoryInfo.Name));

            var configurationDirectoryInfo = new DirectoryInfo(this.configurationDirectoryPath);
            this.SavedCopyAllFiles(configurationDirectoryInfo, backupConfigDirectory.CreateSubdirectory(configurationDirectoryInfo.Name));
            // Pruning comes after both copies, so older backups are removed only once this run's
            // copy step has returned.
            this.RemoveOldBackup(backupDirectory, contextId.ToString());

            this.log.TraceMethodEnd();
        }

        /// <summary>
        /// Copies every file under source, at any depth, to the same relative path under target and
        /// overwrites existing files. A file that still fails after maxTries attempts is only
        /// logged as a warning, so the backup can be incomplete without the caller being told.
        /// </summary>
        private void SavedCopyAllFiles(DirectoryInfo source, DirectoryInfo target, int maxTries = 5)
        {
            foreach (var fileInfo in source.GetFiles("*.*", SearchOption.AllDirectories))
            {
                var tries = 0;
                var wasCopied = false;
                // Example: source C:\a\assets and file C:\a\assets\sub\x.dat give sub\x.dat.
                // Trimming the separator and adding one skips exactly one separator, whether or
                // not the source path ended with one.
                var relativePath = fileInfo.FullName.Substring(source.FullName.TrimEnd(Path.DirectorySeparatorChar).Length + 1);
                var fileName = Path.Combine(target.FullName, relativePath);

                while (tries < maxTries && !wasCopied)
                {
                    try
                    {
                        ++tries;
                        // The parent folder is created first because nested source subfolders do
                        // not exist under target yet.
                        Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                        fileInfo.CopyTo(fileName, true);
                        wasCopied = true;
                    }
                    catch (PathTooLongException ptle)
                    {
                        // PathTooLongException derives from IOException, so it has to be caught
                        // first. A too-long path will not shrink on a retry, so the loop stops at
                        // once.
                        this.log.Error(ptle);

                        break; // Must give up trying
                    }
                    catch (IOException e)
                    {
                        // Other IO errors, such as a locked file, are retried after a 100 ms
                        // pause, up to maxTries attempts in total.
                        this.log.Error(e);
                        Thread.Sleep(100); // Wait 0.1 секунды.
                    }
                }

                if (!wasCopied)
                {
                    this.log.Warn("Could not copy file: {@FileInfo} to: {@DestFileName}", fileInfo, fileName);
                }
            }

            this.log.Trace("Files processed.");
        }

        /// <summary>
        /// Extracts the context's archive. Entries ending in .xml go flat into the configuration
        /// folder by file name alone; all other entries keep their archive path under the
        /// LightningFront folder. Unlike the backup copy, an entry that cannot be written after
        /// maxTries attempts throws, which aborts the update.
        /// </summary>
        private void UnzipConfiguration(int contextId, int maxTries = 5)
        {
            this.log.TraceMethodStart();

            var archiveFileName = Path.Combine(this.tempDirectoryInfo.FullName, contextId + ZipExtension);

            if (!File.Exists(archiveFileName))
            {
                throw new FileNotFoundException("Could not find artifact.", archiveFileName);
            }

            using (var archive = ZipFile.OpenRead(archiveFileName))
            {
                const long MaxArchiveSize = 1024L * 1024 * 1024; // 1 ГБ. Если архив весит больше 1 гигабайта, то это стильно, модно, молодежно, но нам точно не нужно.

                // The total adds each entry's uncompressed Length, so the 1 GB cap limits what
                // would be written to disk, not the zip file's size. Over the cap, the whole
                // archive is refused before any entry is extracted.
                if (archive.Entries.Sum(e => e.Length) > MaxArchiveSize)
                {
                    throw new BusinessValidationException("Archive is too large.", false);
                }

                foreach (var entry in archive.Entries)
                {
                    const long MaxEntrySize = 100L * 1024 * 1024; // Deny zip entries greater than 100 MB

                    // Entries over 100 MB are skipped with a warning while the rest still extract,
                    // so the update can succeed without them.
                    if (entry.Length > MaxEntrySize)
                    {
                        this.log.Warn("File {0} exceeds size limit.", entry.FullName);
                        continue;
                    }

                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        // Directory entries carry no data; their folders are created with the files.
                        continue;
                    }

                    var tries = 0;
                    var wasExtracted = false;

                    // Example: entry app\settings.xml is written to <configuration>\settings.xml,
                    // while app\lib\x.dll is written to <lightningFront>\app\lib\x.dll. The test
                    // on entry.Name is case-sensitive, so SETTINGS.XML takes the second route.
                    var pathToSave = entry.Name.EndsWith(".xml")
                        ? Path.Combine(this.configurationDirectoryPath, entry.Name)
                        : Path.Combine(this.lightningFrontDirectoryPath, entry.FullName);

                    if (!entry.Name.EndsWith(".xml"))
                    {
                        // The root gets exactly one trailing separator, so a sibling such as
                        // C:\front2 cannot pass the prefix test for C:\front. The entry path is
                        // fully resolved first, so an entry like ..\x.dll that climbs out of the
                        // root is skipped with a warning.
                        var targetRoot = Path.GetFullPath(this.lightningFrontDirectoryPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

                        if (!Path.GetFullPath(pathToSave).StartsWith(targetRoot, StringComparison.OrdinalIgnoreCase))
                        {
                            this.log.Warn("File {0} points outside of target directory.", entry.FullName);
                            continue;
                        }
                    }

                    while (tries < maxTries && !wasExtracted)
                    {
                        try
                        {
                            ++tries;

                            var directoryName = Path.GetDirectoryName(pathToSave);
                            if (!Directory.Exists(directoryName) && directoryName != null)
                            {
                                Directory.CreateDirectory(directoryName);
                            }

                            this.log.Trace("Try to extract: {@Entry} to: {@Destination}", entry.FullName, pathToSave);

                            // Existing files are overwritten; IO errors are retried after 100 ms,
                            // and a too-long path gives up at once, as in SavedCopyAllFiles.
                            entry.ExtractToFile(pathToSave, true);
                            wasExtracted = true;
                        }
                        catch (PathTooLongException ptle)
                        {
                            this.log.Error(ptle);

                            break; // Must give up trying
                        }
                        catch (IOException e)
                        {
                            this.log.Error(e);
                            Thread.Sleep(100); // Wait 0.1 секунды.
                        }
                    }

                    // Reached after all tries fail or after the path-too-long break; the thrown
                    // IOException ends extraction, and entries already written stay on disk.
                    if (!wasExtracted)
                    {
                        this.log.Warn("Could not unzip entry: {@Entry} to: {@DestFileName}", entry, pathToSave);
                        throw new IOException("Could not unzip entry: " + entry.FullName);
                    }
                }

                this.log.TraceMethodEnd();
            }
        }

        /// <summary>
        /// Deletes every subfolder of backupsDirectory whose name is not actualOperationId, so
        /// after a run only the current context's backup is meant to remain. Failures are logged as
        /// warnings and never thrown: one folder that cannot be deleted does not stop the others,
        /// and a failure to list the folder is caught by the outer handler.
        /// </summary>
        private void RemoveOldBackup(DirectoryInfo backupsDirectory, string actualOperationId)
        {
            this.log.TraceMethodStart();

            try
            {
                foreach (var backup in backupsDirectory.GetDirectories())
                {
                    try
                    {
                        // The comparison is exact and ordinal, so folder 42 is kept for id "42"
                        // and every other name is deleted.
                        if (backup.Name != actualOperationId)
                        {
                            backup.Delete(true);
                        }
                    }
                    catch (Exception e)
                    {
                        this.log.Warn(e, "Could not delete backup directory: {0}", backup.FullName);
                    }
                }
            }
            catch (Exception e)
            {
                this.log.Warn(e, "Could not process backup directories from. {0}", backupsDirectory.FullName);
            }

            this.log.TraceMethodEnd();
        }
    }
}
