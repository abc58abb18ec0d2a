/*
 * Choice list control: key-value string pairs, a selected position index and an Updated timestamp.
 */
using System;
using System.Collections.Generic;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IListBoxForChoiceViewModel : IControlViewModel, IViewModel, IVisibleViewModel, ICleanableViewModel, IActionViewModel
    {
        int SelectedPosition { get; set; }
        List<KeyValuePair<String, String>> Choices { get; set; }
        DateTime Updated { get; set; }

        /// <summary>
        /// Action takes the position as a string, while SelectedPosition is an int.
        /// </summary>
        void Action(String position);
    }
}
