using System.Collections.ObjectModel;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForDesk
{
    /// <summary>
    /// Строка чека с вложенными строками (модификаторами); нажатие (Action) сообщает о себе Event.
    /// </summary>
    public class CheckPositionViewModel : ReactiveObject, ICheckPositionViewModel
    {
        private bool isActive;

        /// <summary>
        /// Values are copied once. Only IsActive raises change notifications, so later changes to
        /// the other properties do not reach the view.
        /// </summary>
        public CheckPositionViewModel(ICheckPositionInfo info, ICheckPositionFactory factory)
        {
            TextColor = info.TextColor;
            BackgroundTextColor = info.BackgroundTextColor;
            ShowGreenDownBorder = info.ShowGreenDownBorder;
            Command = info.Command;
            Deleted = info.Deleted;
            Count = info.Count;
            Name = info.Name;
            Price = info.Price;
            ShowOnlyName = info.ShowOnlyName;
            AlignmentForName = info.AlignmentForName;
            IsActive = info.IsActive;
            Level = info.Level;
            NameWithStar = info.NameWithStar;
            // Null positions leave the collection empty. Nested rows are built by the same
            // factory, so they may carry their own nested rows.
            if (info.Positions != null)
                foreach (var position in info.Positions)
                    Positions.Add(factory.Create(position));
        }

        public event ICheckPositionViewModel.PositionEventHandler Event;

        public ObservableCollection<ICheckPositionViewModel> Positions { get; } = new ObservableCollection<ICheckPositionViewModel>();
        public string TextColor { get; set; }
        public string BackgroundTextColor { get; set; }
        public bool ShowGreenDownBorder { get; set; }
        public string Command { get; set; }
        public bool Deleted { get; set; }
        public string Count { get; set; }
        public string Name { get; set; }
        public string Price { get; set; }
        public bool ShowOnlyName { get; set; }
        public string AlignmentForName { get; set; }
        public bool IsActive { get => isActive; set => this.RaiseAndSetIfChanged(ref isActive, value); }
        public int Level { get; set; }
        public bool NameWithStar { get; set; }

        public void Action()
        {
            // With no subscribers this does nothing.
            Event?.Invoke(this);
        }

        /// <summary>
        /// Colors, IsActive, ShowOnlyName, NameWithStar and nested rows are not compared. Two rows
        /// that differ only in those count as equal.
        /// </summary>
        public bool Equals(ICheckPositionViewModel other) =>
            other != null && other.Command == Command && other.Name == Name && other.Count == Count
            && other.Price == Price && other.Deleted == Deleted && other.Level == Level;
    }
}
