using System;
using System.Collections.Generic;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    /// <summary>
    /// The order check with positions, messages and selection.
    /// </summary>
    public interface ICheckViewModel : IActionViewModel, IViewModel, IVisibleViewModel
    {
        /// <summary>
        /// Lines for the stop list.
        /// </summary>
        List<ICheckPositionViewModel> ChashForStopList { get; }

        /// <summary>
        /// Сообщения. Если пусто, панель скрывается.
        /// </summary>
        List<ICheckPositionViewModel> Messages { get; }

        /// <summary>
        /// Цвет фона поля с сообщениями.
        /// </summary>
        String BackGroundForMessages { get; set; }

        /// <summary>
        /// Order number as text.
        /// </summary>
        String NumberOrder { get; set; }

        /// <summary>
        /// Extra text left and right of the check.
        /// </summary>
        string AdditionalInfoLeft { get; set; }
        string AdditionalInfoRight { get; set; }

        /// <summary>
        /// Позиции в заказе.
        /// </summary>
        List<ICheckPositionViewModel> Positions { get; }

        /// <summary>
        /// Указывает какая позиция на данный момент выбрана
        /// </summary>
        int? SelectedIndex { get; set; }

        /// <summary>
        /// Проскроллить список позиций вниз
        /// </summary>
        bool ScrollDown { get; set; }

        /// <summary>
        /// Вернет True если оплата не произошла, если оплата не производилась
        /// </summary>
        bool SelectEnabled { get; set; }

        /// <summary>
        /// Text of the check button.
        /// </summary>
        String BtnText { get; set; }
        /// <summary>
        /// Time of the last refresh.
        /// </summary>
        DateTime Updated { get; set; }
        /// <summary>
        /// Whether the check shows the stop list.
        /// </summary>
        bool IsStopList { get; set; }

        /// <summary>
        /// Refreshes the check from a new window snapshot.
        /// </summary>
        void ManualUpdate(IWindowInfo window);
    }
}
