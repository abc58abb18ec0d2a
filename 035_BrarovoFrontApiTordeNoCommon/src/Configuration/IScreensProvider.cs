using System.Xml.Linq;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration
{
    /// <summary>
    /// Предоставляет объекты ImageButton с заполненными атрибутами из файла с объектам окон 
    /// </summary>
    public interface IScreensProvider
    {
        /// <summary>
        /// Возвращает объекты окон и их components, созданные на основании файла screens
        /// </summary>
        XElement GetScreens();
    }
}
