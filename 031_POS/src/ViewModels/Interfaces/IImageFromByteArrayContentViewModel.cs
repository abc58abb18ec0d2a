/*
 * Image content held as a raw byte array, with an Update timestamp.
 */
using System;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IImageFromByteArrayContentViewModel : IViewModel
    {
        byte[] ImageByteArray { get; set; }

        DateTime Update { get; set; }
    }
}
