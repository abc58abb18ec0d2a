namespace Brarovo.Front.Api.TordeNo.Common.Windows
{
    /// <summary>
    /// Определяет состояние кнопки как на Front так на TordeNo.
    /// </summary>
    public enum ButtonStyle
    {
        /// <summary>Обычная кнопка</summary>
        Normal = 0,
        /// <summary>Кнопка Down</summary>
        Down = 1,
        /// <summary>Кнопка помечена</summary>
        Marked = 2,
        /// <summary>Нажатая кнопка (вид из темы кнопок UI)</summary>
        Pressed = 3,
        /// <summary>Простая кнопка (вид из темы кнопок UI)</summary>
        Simple = 4,
        /// <summary>Кнопка блока (вид из темы кнопок UI)</summary>
        Block = 5,
        /// <summary>Кнопка заголовка (вид из темы кнопок UI)</summary>
        Header = 6
    }
}
