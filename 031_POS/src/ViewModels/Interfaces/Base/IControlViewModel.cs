/*
 * Contract for a grid-placed control model that can be hidden, cleared, sorted against other
 * controls and matched to a control description.
 */
using POS.Models.Interfaces;
using System;

namespace POS.ViewModels.Interfaces.Base
{
    /// <summary>
    /// Базовый интерфейс контролов
    /// </summary>
    public interface IControlViewModel : IViewModel, IVisibleViewModel, ICleanableViewModel, IComparable<IControlViewModel>, IEquatable<IControlInfo>
    {
        int RowSpan { get; set; }

        int ColumnSpan { get; set; }

        int Row { get; set; }

        int Column { get; set; }

        /// <summary>
        /// Refreshes the model from a control description and the window info.
        /// </summary>
        void Update(IControlInfo info, IWindowInfo window);

        IViewModel GetContext();
    }
}
