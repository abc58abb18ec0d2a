using System;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForDesk
{
    /// <summary>
    /// Картинка окна (массив байт); Update отмечает смену картинки.
    /// </summary>
    public class ImageFromByteArrayContentViewModel : ReactiveObject, IImageFromByteArrayContentViewModel
    {
        private byte[] imageByteArray;
        private DateTime update;

        public ImageFromByteArrayContentViewModel(IAgentModel agent, IButtonImageFactory imageFactory, IButtonCoreControlInfo info, IWindowInfo window)
        {
            // With no window the image is null.
            ImageByteArray = window?.Image;
            // The timestamp is set only here and marks when this instance took its image.
            Update = DateTime.Now;
        }

        public byte[] ImageByteArray { get => imageByteArray; set => this.RaiseAndSetIfChanged(ref imageByteArray, value); }

        public DateTime Update { get => update; set => this.RaiseAndSetIfChanged(ref update, value); }
    }
}
