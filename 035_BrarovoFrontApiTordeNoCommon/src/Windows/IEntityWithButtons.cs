using System.Collections.Generic;

namespace Brarovo.Front.Api.TordeNo.Common.Windows
{
    /// <summary>
    /// Предоставляет общий интерфейс для объектов, которые содержат в себе ImageButtons
    /// </summary>
    public interface IEntityWithButtons
    {
        /// <summary>
        /// Кол-во колонок отведенных под кнопки
        /// </summary>
        int Columns { get; set; }

        /// <summary>
        /// Кол-во строк отведенных под кнопки
        /// </summary>
        int Rows { get; set; }

        /// <summary>
        /// Коллекция кнопок на окне
        /// </summary>
        List<Button> Buttons { get; set; }
    }
}
