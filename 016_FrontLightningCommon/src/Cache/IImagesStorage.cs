/*
 * Declares lookup of cached Avalonia bitmaps by file path, optionally grayed or tinted, and
 * decoding of raw image bytes.
 */
using Avalonia.Media;
using Avalonia.Media.Imaging;

namespace FrontLightning.Common.Cache
{
    public interface IImagesStorage
    {
        Bitmap Get(string name, bool isEnabled = true, Color? color = null);
        Bitmap Convert(byte[] imageByteArray);
    }
}
