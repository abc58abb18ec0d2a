using System;
using System.IO;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Media.Imaging;
using Avalonia.ReactiveUI;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.Views.Controls.Cash.ZoneControls;

/// <summary>
/// Картинка под чеком (фото машины при оплате), переданная в Base64; неверные данные — без картинки.
/// </summary>
public partial class ImageBase64Control : ReactiveUserControl<IImageBase64ViewModel>
{
    public ImageBase64Control()
    {
        InitializeComponent();
        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(x => x.ViewModel!.ImageBase64)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(Show)
                .DisposeWith(disposable);
        });
    }

    private void Show(string base64)
    {
        // Bad input must not escape into the UI-thread subscription.
        try
        {
            // A null or empty string clears the picture.
            img.Source = string.IsNullOrEmpty(base64) ? null : new Bitmap(new MemoryStream(Convert.FromBase64String(base64)));
        }
        catch (Exception)
        {
            // Invalid Base64 or undecodable image data also clears the picture.
            img.Source = null;
        }
    }
}
