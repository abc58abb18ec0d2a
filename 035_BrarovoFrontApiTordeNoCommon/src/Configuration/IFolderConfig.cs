namespace Brarovo.Front.Api.TordeNo.Common.Configuration
{
    /// <summary>
    /// Хранит пути до папок с различными файлами и struct наборов объектов ImageButtons
    /// </summary>
    public interface IFolderConfig
    {
        /// <summary>
        /// Путь до папки с системной графикой
        /// </summary>
        string PathToSystemAssets { get; }

        /// <summary>
        /// Путь до папки с пользовательской графикой
        /// </summary>
        string PathToProductAssets { get; }

        /// <summary>
        /// Путь до папки с Templates кнопок
        /// </summary>
        string PathToTemplateAssets { get; }

        /// <summary>
        /// Имя файла с системными кнопками
        /// </summary>
        string SystemButtonsFileName { get; }

        /// <summary>
        /// Имя файла с пользовательскими кнопками
        /// </summary>
        string ProductButtonsFileName { get; }
    }
}
