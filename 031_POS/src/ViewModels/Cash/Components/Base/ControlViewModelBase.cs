using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Base
{
    /// <summary>
    /// Элемент сетки кнопок: место в сетке и видимость. Модель переиспользуется для нового кадра,
    /// если Equals находит то же место (наследники добавляют проверку вида элемента), а пустеет
    /// (ClearContent) — если не нашлось пары.
    /// </summary>
    public class ControlViewModelBase : ReactiveObject, IControlViewModel
    {
        private int row;
        private int column;
        private int rowSpan;
        private int columnSpan;
        private bool isVisible;

        /// <summary>
        /// info must be non-null, because SetPlace reads it directly.
        /// </summary>
        public ControlViewModelBase(IControlInfo info)
        {
            SetPlace(info);
        }

        public int Row { get => row; set => this.RaiseAndSetIfChanged(ref row, value); }

        public int Column { get => column; set => this.RaiseAndSetIfChanged(ref column, value); }

        public int RowSpan { get => rowSpan; set => this.RaiseAndSetIfChanged(ref rowSpan, value); }

        public int ColumnSpan { get => columnSpan; set => this.RaiseAndSetIfChanged(ref columnSpan, value); }

        public bool IsVisible { get => isVisible; set => this.RaiseAndSetIfChanged(ref isVisible, value); }

        public virtual void Update(IControlInfo info, IWindowInfo window)
        {
            SetPlace(info);
        }

        public virtual IViewModel GetContext() => this;

        /// <summary>
        /// Only hides the control. Place and content stay, so Equals can still match it against the
        /// next frame.
        /// </summary>
        public virtual void ClearContent()
        {
            IsVisible = false;
        }

        /// <summary>
        /// Compares place only. IsVisible and content are ignored.
        /// </summary>
        public virtual bool Equals(IControlInfo other) =>
            other != null && other.Row == Row && other.Column == Column
            && other.RowSpan == RowSpan && other.ColumnSpan == ColumnSpan;

        /// <summary>По строкам, затем по колонкам.</summary>
        public int CompareTo(IControlViewModel other) =>
            other == null ? 1 : Row != other.Row ? Row.CompareTo(other.Row) : Column.CompareTo(other.Column);

        /// <summary>
        /// Visibility is also taken from info, so Update shows a control again after ClearContent.
        /// </summary>
        private void SetPlace(IControlInfo info)
        {
            Row = info.Row;
            Column = info.Column;
            RowSpan = info.RowSpan;
            ColumnSpan = info.ColumnSpan;
            IsVisible = info.IsVisible;
        }
    }
}
