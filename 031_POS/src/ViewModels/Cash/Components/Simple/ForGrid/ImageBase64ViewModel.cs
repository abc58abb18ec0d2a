/*
 * Holds a Base64 image string from the window info and a flag saying whether to show it. It
 * derives straight from ReactiveObject and changes only when ManualUpdate is called.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

public class ImageBase64ViewModel : ReactiveObject, IImageBase64ViewModel
{
    private string imageBase64;
    private bool isVisible;

    public string ImageBase64 { get => imageBase64;
        set => this.RaiseAndSetIfChanged(ref imageBase64, value); }

    public bool IsVisible
    {
        get => isVisible;
        set => this.RaiseAndSetIfChanged(ref isVisible, value);
    }

    public ImageBase64ViewModel()
    {
        imageBase64 = string.Empty;

        isVisible = false;
    }

    public void ManualUpdate(IWindowInfo window)
    {
        var windowInfo = window;

        // Visible only if the string has a non-whitespace character; a null, empty or blank value
        // hides the image while that raw value is still stored.
        IsVisible = !string.IsNullOrWhiteSpace(windowInfo.ImageBase64);
        ImageBase64 = windowInfo.ImageBase64;
    }
}
