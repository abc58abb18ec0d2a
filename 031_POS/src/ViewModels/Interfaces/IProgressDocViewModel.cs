/*
 * Control model with a name, a text and an optional list of loading steps.
 */
using POS.ViewModels.Cash.Components.Simple.ForGrid;
using POS.ViewModels.Interfaces.Base;
using System.Collections.Generic;

namespace POS.ViewModels.Interfaces
{
    public interface IProgressDocViewModel : IControlViewModel
    {
        public string Name { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Nullable, so the step list may be absent.
        /// </summary>
        public List<LoadingStepViewModel>? Steps { get; set; }
    }
}
