using System.Collections.ObjectModel;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    /// <summary>
    /// A check line that can hold child lines.
    /// </summary>
    public interface ICheckPositionViewModel : IViewModel, System.IEquatable<ICheckPositionViewModel>
    {
        /// <summary>
        /// Raised with the position itself as sender.
        /// </summary>
        public delegate void PositionEventHandler(ICheckPositionViewModel sender);

        public event PositionEventHandler Event;

        /// <summary>
        /// Дочерние позиции, наследники
        /// </summary>
        ObservableCollection<ICheckPositionViewModel> Positions { get; }
        public string TextColor { get; set; }

        public string BackgroundTextColor { get; set; }

        public bool ShowGreenDownBorder { get; set; }

        /// <summary>
        /// Command sent when the line is acted on.
        /// </summary>
        public string Command { get; set; }

        /// <summary>
        /// Marks a removed line; it stays in the list.
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// Кол-во или номер заказа
        /// </summary>
        public string Count { get; set; }
        
        /// <summary>
        /// Имя позиции
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Цена
        /// </summary>
        public string Price { get; set; }

        /// <summary>
        /// Режим по которому отображается только имя.
        /// </summary>
        public bool ShowOnlyName { get; set; }

        /// <summary>
        /// Alignment для имени.
        /// </summary>
        public string AlignmentForName { get; set; }

        /// <summary>
        /// Активность, сейчас добавляется эта позиция или нет.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Уровень позиции. Нужно для того, чтобы понимать, какую позицию надо поменять, при добавлении наследника.
        /// </summary>
        public int Level { get; set; }
        /// <summary>
        /// Если Тру, то В позиции в KitchenName добавляется " *".
        /// </summary>
        public bool NameWithStar { get; set; }

        /// <summary>
        /// Acts on the line, sending its command.
        /// </summary>
        void Action();
    }
}
