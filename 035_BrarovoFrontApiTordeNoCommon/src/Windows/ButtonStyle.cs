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
        Marked = 2
    }
}
