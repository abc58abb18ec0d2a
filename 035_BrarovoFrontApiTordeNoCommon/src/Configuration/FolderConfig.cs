/*
 * Exposes asset folder paths and button file names. The paths are read from ConfigurationHelper on
 * every property access rather than cached, while the two file names are fixed strings.
 */
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration
{
    public class FolderConfig : IFolderConfig
    {
        public string PathToSystemAssets => ConfigurationHelper.GetSystemAssetsDirectoryFullPath;

        public string PathToProductAssets => ConfigurationHelper.GetProductAssetsDirectoryFullPath;

        public string PathToTemplateAssets => ConfigurationHelper.GetPathToTemplateAssetsDirectoryFullPath;

        public string SystemButtonsFileName => "ButtonsSystem.xml";

        public string ProductButtonsFileName => "ButtonsProduct.xml";
    }
}
