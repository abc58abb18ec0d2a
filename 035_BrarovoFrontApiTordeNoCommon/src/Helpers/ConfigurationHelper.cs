/*
 * Resolves file and directory paths for the LightningFront application, starting from the folder
 * that holds this assembly. GetExecuteAssemblyDirectoryPath is the root of every lookup. Most
 * other members test whether that folder's path contains the LightningFront directory name: if it
 * does, they treat the folder as the UI folder itself, and if not, as its parent. Resolved paths
 * are kept in static fields after the first successful lookup, so later calls skip recomputation.
 * Every XML file getter goes through GetConfigurationDirectoryPath and so throws when the Par
 * directory is missing.
 */
using System;
using System.IO;
using System.Reflection;

namespace Brarovo.Front.Api.TordeNo.Common.Helpers
{
    public static class ConfigurationHelper
    {
        private const string SettingsFileName = "Settings.xml";
        /// <summary>
        /// On Windows the executable names get an .exe suffix and elsewhere they are used bare,
        /// e.g. LightningFront.exe on Windows versus LightningFront on Linux.
        /// </summary>
        private static readonly string MsrDevicesServiceFileName = "Brarovo.Front.Api.DevicesService" + (OperatingSystem.IsWindows() ? ".exe" : "");
        private static readonly string LightningFrontFileName = "LightningFront" + (OperatingSystem.IsWindows() ? ".exe" : "");

        private const string LightningFrontApplicationDirectoryName = "LightningFront";
        private const string LightningFrontConfigurationDataDirectoryName = "Par";

        /// <summary>
        /// Path caches, where an empty string means not yet resolved. They are static and written
        /// without locking, so concurrent first calls may each compute the same value.
        /// </summary>
        private static string _cachedExecuteAssemblyDirectoryFullPath = string.Empty;
        private static string _cachedConfigurationDataDirectoryFullPath = string.Empty;
        private static string _cachedSystemAssetsDirectoryFullPath = string.Empty;
        private static string _cachedProductAssetsDirectoryFullPath = string.Empty;
        private static string _cachedTemplateAssetsDirectoryFullPath = string.Empty;

        /// <summary>
        /// These public names are readable by other code; the private file names below are only
        /// reachable through their getter methods.
        /// </summary>
        public const string XmlSystemScreensFileName = "ScreenSystem.xml";
        public const string XmlProductScreensFileName = "ScreenProduct.xml";
        public const string XmlSystemFileName = "ButtonsSystem.xml";
        public const string XmlProductFileName = "ButtonsProduct.xml";
        public const string ExceptionMessagesFileName = "SettingsExceptionPOS.xml";
        public const string XmlCodeFileName = "Codes.xml";
        private const string XmlManagerAuthButtonsFileName = "ManagerAuthButtons.xml";
        private const string XmlButtonsRestrictionFileName = "ButtonsRestriction.xml";
        private const string XmlStopListRestrictionFileName = "StopListRestriction.xml";
        private const string XmlCashierHintsFileName = "CashierHints.xml";

        /// <summary>
        /// Built with Path.Combine so the separator matches the running operating system.
        /// </summary>
        private static readonly string SystemAssetsRelativePath = Path.Combine("Assets", "SystemAssets");
        private static readonly string ProductAssetsRelativePath = Path.Combine("Assets", "ProductAssets");
        private static readonly string TemplateAssetsRelativePath = Path.Combine("Assets", "TemplateAssets");

        public static string GetSystemAssetsDirectoryFullPath
        {
            get
            {
                // Computed once and then reused; no existence check is made here, so a missing
                // folder still yields a path.
                if (string.IsNullOrEmpty(_cachedSystemAssetsDirectoryFullPath))
                {
                    // This is a substring test on the whole path. From /app/LightningFront the
                    // result is /app/LightningFront/Assets/SystemAssets, and from /app the else
                    // branch reaches the same /app/LightningFront/Assets/SystemAssets.
                    if (GetExecuteAssemblyDirectoryPath().Contains(LightningFrontApplicationDirectoryName))
                    {
                        _cachedSystemAssetsDirectoryFullPath = Path.Combine(GetExecuteAssemblyDirectoryPath(), SystemAssetsRelativePath);
                    }
                    else
                    {
                        _cachedSystemAssetsDirectoryFullPath = Path.Combine(GetExecuteAssemblyDirectoryPath(), LightningFrontApplicationDirectoryName, SystemAssetsRelativePath);
                    }
                }

                return _cachedSystemAssetsDirectoryFullPath;
            }
        }

        public static string GetProductAssetsDirectoryFullPath
        {
            get
            {
                // Same resolution rule as the system assets path, ending in Assets/ProductAssets.
                if (string.IsNullOrEmpty(_cachedProductAssetsDirectoryFullPath))
                {
                    if (GetExecuteAssemblyDirectoryPath().Contains(LightningFrontApplicationDirectoryName))
                    {
                        _cachedProductAssetsDirectoryFullPath = Path.Combine(GetExecuteAssemblyDirectoryPath(), ProductAssetsRelativePath);
                    }
                    else
                    {
                        _cachedProductAssetsDirectoryFullPath = Path.Combine(GetExecuteAssemblyDirectoryPath(), LightningFrontApplicationDirectoryName, ProductAssetsRelativePath);
                    }
                }

                return _cachedProductAssetsDirectoryFullPath;
            }
        }

        public static string GetPathToTemplateAssetsDirectoryFullPath
        {
            get
            {
                // Same resolution rule as the system assets path, ending in Assets/TemplateAssets.
                if (string.IsNullOrEmpty(_cachedTemplateAssetsDirectoryFullPath))
                {
                    if (GetExecuteAssemblyDirectoryPath().Contains(LightningFrontApplicationDirectoryName))
                    {
                        _cachedTemplateAssetsDirectoryFullPath = Path.Combine(GetExecuteAssemblyDirectoryPath(), TemplateAssetsRelativePath);
                    }
                    else
                    {
                        _cachedTemplateAssetsDirectoryFullPath = Path.Combine(GetExecuteAssemblyDirectoryPath(), LightningFrontApplicationDirectoryName, TemplateAssetsRelativePath);
                    }
                }

                return _cachedTemplateAssetsDirectoryFullPath;
            }
        }

        /// <summary>
        /// Получить полный путь к файлу "Settings.xml"
        /// </summary>
        public static string GetSettingsFileFullPath()
        {
            // Goes through GetConfigurationDirectoryPath, so a missing Par directory throws
            // DirectoryNotFoundException before the file itself is checked.
            string settingFileFullPath = Path.Combine(GetConfigurationDirectoryPath(), SettingsFileName);

            // Unlike the other file getters, this one requires the file to exist and throws
            // FileNotFoundException otherwise.
            if (!File.Exists(settingFileFullPath))
            {
                throw new FileNotFoundException($"Settings file not found at path: '{settingFileFullPath}'");
            }

            return settingFileFullPath;
        }

        /// <summary>
        /// Получить путь к директории с конфигурационными файлами.
        /// </summary>
        public static string GetConfigurationDirectoryPath()
        {
            // The initial empty string counts as not cached, so the first call always falls
            // through to the lookup below.
            if (!string.IsNullOrWhiteSpace(_cachedConfigurationDataDirectoryFullPath))
            {
                return _cachedConfigurationDataDirectoryFullPath;
            }

            var assemblyDirectory = GetExecuteAssemblyDirectoryPath();

            // Same substring rule as the asset getters: true when the assembly folder path already
            // contains LightningFront.
            bool isUi = assemblyDirectory.Contains(LightningFrontApplicationDirectoryName);

            string configurationDataDirectory;

            if (isUi)
            {
                configurationDataDirectory = Path.Combine(assemblyDirectory, LightningFrontConfigurationDataDirectoryName);
            }
            else
            {
                configurationDataDirectory = Path.Combine(assemblyDirectory, LightningFrontApplicationDirectoryName, LightningFrontConfigurationDataDirectoryName);
            }

            // Checked before caching, so a failed lookup leaves the cache empty and the next call
            // repeats the check instead of returning a bad path.
            if (!Directory.Exists(configurationDataDirectory))
            {
                throw new DirectoryNotFoundException($"Configuration directory not found at path: '{configurationDataDirectory}, isUi: {isUi}'");
            }

            _cachedConfigurationDataDirectoryFullPath = configurationDataDirectory;

            return configurationDataDirectory;
        }

        /// <summary>
        /// Получить путь к директории LightningFront (UI).
        /// </summary>
        public static string GetLightningFrontApplicationDirectoryPath()
        {
            // Always appends LightningFront to the assembly folder, whatever that folder's name
            // contains; from /app this gives /app/LightningFront.
            return Path.Combine(GetExecuteAssemblyDirectoryPath(), LightningFrontApplicationDirectoryName);
        }

        /// <summary>
        /// Получить путь к директории, где находится текущая сборка.
        /// </summary>
        public static string GetExecuteAssemblyDirectoryPath()
        {
            if (!string.IsNullOrWhiteSpace(_cachedExecuteAssemblyDirectoryFullPath))
            {
                return _cachedExecuteAssemblyDirectoryFullPath;
            }

            // This is the location of the assembly that holds this class, which need not be the
            // process entry assembly.
            string executingAssemblyLocation = Assembly.GetExecutingAssembly().Location;

            string executingAssemblyDirectory = Path.GetDirectoryName(executingAssemblyLocation);

            // When no directory can be taken from the location, e.g. an empty location, this
            // throws instead of caching a blank value.
            if (string.IsNullOrWhiteSpace(executingAssemblyDirectory))
            {
                throw new DirectoryNotFoundException($"Could not get assembly directory. Assembly location: '{executingAssemblyLocation}'");
            }

            _cachedExecuteAssemblyDirectoryFullPath = executingAssemblyDirectory;

            return executingAssemblyDirectory;
        }



        /// <summary>
        /// Получить путь сервиса, обслуживающего MSR устройство.
        /// </summary>
        public static string GetMsrDeviceServiceFilePath()
        {
            // The devices service executable is looked for directly beside this assembly, not
            // inside the LightningFront subfolder.
            return Path.Combine(GetExecuteAssemblyDirectoryPath(), MsrDevicesServiceFileName);
        }

        /// <summary>
        /// Получить путь UI.
        /// </summary>
        public static string GetLightningFrontFilePath()
        {
            // Builds <assembly folder>/LightningFront/LightningFront, with the
            // operating-system-specific suffix on the file name.
            return Path.Combine(GetExecuteAssemblyDirectoryPath(), LightningFrontApplicationDirectoryName, LightningFrontFileName);
        }

        /// <summary>
        /// Получить полный путь к файлу экранов обслуживания
        /// </summary>
        public static string GetScreenSystemFileFullPath()
        {
            return GetFileFullPath(XmlSystemScreensFileName);
        }

        /// <summary>
        /// Получить полный путь к файлу экранов продукта
        /// </summary>
        public static string GetScreenProductFileFullPath()
        {
            return GetFileFullPath(XmlProductScreensFileName);
        }

        /// <summary>
        /// Получить полный путь к файлу системных кнопок
        /// </summary>
        public static string GetButtonsSystemFileFullPath()
        {
            return GetFileFullPath(XmlSystemFileName);
        }

        /// <summary>
        /// Получить полный путь к файлу кнопок продукта
        /// </summary>
        public static string GetButtonsProductFileFullPath()
        {
            return GetFileFullPath(XmlProductFileName);
        }
        
        /// <summary>
        /// Получить полный путь к файлу кнопок, открывающих окно авторизации менеджера
        /// </summary>
        public static string GetManagerAuthButtonsFileFullPath()
        {
            return GetFileFullPath(XmlManagerAuthButtonsFileName);
        }

        /// <summary>
        /// Получить полный путь к файлу с информацией об ограничениях кнопок
        /// </summary>
        public static string GetButtonsRestrictionFileFullPath()
        {
            return GetFileFullPath(XmlButtonsRestrictionFileName);
        }

        /// <summary>
        /// Получить полный путь к файлу с информацией об ограничениях стоп-листа
        /// </summary>
        public static string GetStopListRestrictionFileFullPath()
        {
            return GetFileFullPath(XmlStopListRestrictionFileName);
        }

        /// <summary>
        /// Получить полный путь к файлу с информацией о подсказках кассира
        /// </summary>
        public static string GetCashierHintsFileFullPath()
        {
            return GetFileFullPath(XmlCashierHintsFileName);
        }

        /// <summary>
        /// Получить полный путь к файлу сообщений исключений
        /// </summary>
        public static string GetExceptionMessagesFileFullPath()
        {
            return GetFileFullPath(ExceptionMessagesFileName);
        }

        /// <summary>
        /// Получить полный путь к файлу с информацией о ПоК-кодах
        /// </summary>
        public static string GetCodesFileFullPath()
        {
            return GetFileFullPath(XmlCodeFileName);
        }

        /// <summary>
        /// Shared by every XML file getter. The name is joined to the configuration directory
        /// without checking that the file exists, but the directory lookup itself can still throw.
        /// </summary>
        private static string GetFileFullPath(string fileName)
        {
            return Path.Combine(GetConfigurationDirectoryPath(), fileName);
        }
    }
}
