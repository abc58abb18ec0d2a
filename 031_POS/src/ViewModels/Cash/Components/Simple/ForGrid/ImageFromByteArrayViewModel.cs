/*
 * Wraps a byte-array image whose content view model is created once by a factory from the control
 * info and window. GetContext returns that content view model, so binding goes to it rather than
 * to this wrapper. This class does not rebuild the content on later updates.
 */
using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid
{
    public class ImageFromByteArrayViewModel : ControlViewModelBase, IImageFromByteArrayViewModel
    {
        private IImageFromByteArrayContentViewModel contentViewModel;
        public IImageFromByteArrayContentViewModel ContentViewModel
        {
            get => contentViewModel;
            set => this.RaiseAndSetIfChanged(ref contentViewModel, value);
        }

        public ImageFromByteArrayViewModel(IImageFromByteArrayContentFactory btnContentFactory, IImageFromByteArrayControlInfo info, IWindowInfo window)
            : base(info)
        {
            contentViewModel = btnContentFactory.Create(info, window);
        }

        /// <summary>
        /// May return null only if the factory produced null, since the field is set once in the
        /// constructor.
        /// </summary>
        public override IViewModel? GetContext() => ContentViewModel;
    }
}
