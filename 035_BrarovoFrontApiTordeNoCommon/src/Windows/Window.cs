using System;
using System.Xml.Serialization;

namespace Brarovo.Front.Api.TordeNo.Common.Windows
{
    /// <summary>
    /// Кадр, который плагин отправляет UI: основное окно, модальное окно поверх него (или null) и Guid
    /// действия, вызвавшего кадр. Передаётся как XML (XmlSerializerHelper).
    /// </summary>
    public class TwoWindows
    {
        public Window Window { get; set; }

        public ModalWindow Modal { get; set; }

        public Guid ActionGuid { get; set; }
    }

    /// <summary>
    /// Основное окно. Само по себе (IsWaiting) означает «ждите»: UI показывает ожидание и ничего не
    /// перестраивает.
    /// </summary>
    [XmlInclude(typeof(NormalWindow))]
    [XmlInclude(typeof(DriveWindow))]
    public class Window
    {
        public string Title { get; set; } = string.Empty;

        public bool IsFullScreen { get; set; }

        public bool IsVisibleVersion { get; set; }

        public bool IsPosTopmost { get; set; }

        public bool IsWaiting { get; set; }

        /// <summary>Данные первого кадра после запуска (стоп-лист).</summary>
        public InitialDataFrame InitialDataFrame { get; set; }
    }

    public class InitialDataFrame
    {
        public Receipt StopListReceipt { get; set; }
    }

    /// <summary>
    /// Окно кассира: над блоком (Above), блок кнопок (Block), чек (Receipt) и область под чеком (Under).
    /// </summary>
    public class NormalWindow : Window
    {
        public AboveBlock Above { get; set; }

        public Block Block { get; set; }

        public Receipt Receipt { get; set; }

        public UnderReceipt Under { get; set; }

        public string Message { get; set; } = string.Empty;

        public string InputText { get; set; } = string.Empty;

        public bool IsReceiptLeft { get; set; }
    }

    /// <summary>
    /// Окно авто-раздачи: чеки машин вместо блока кнопок.
    /// </summary>
    public class DriveWindow : Window
    {
        public AboveBlock Above { get; set; }

        public DriveThru DriveThru { get; set; }

        public bool IsReceiptLeft { get; set; }
    }

    public class DriveThru
    {
        public bool IsShowCarPhoto { get; set; }

        public int? SelectedIndex { get; set; }

        public System.Collections.Generic.List<CheckForDriveThru> Checks { get; set; } = new System.Collections.Generic.List<CheckForDriveThru>();
    }

    public class CheckForDriveThru
    {
        public string Number { get; set; } = string.Empty;

        public string Title { get; set; } = string.Empty;

        public ReceiptItem[] Items { get; set; } = Array.Empty<ReceiptItem>();

        /// <summary>Фото машины в Base64; пусто — фото нет.</summary>
        public string ImageBase64 { get; set; } = string.Empty;
    }
}
