/*
 * Keeps one Avalonia bitmap per image variant in memory. The constructor preloads the asset files,
 * and Get loads a file on its first request and returns the same instance on later ones. Variants
 * are keyed by path plus a disabled or color suffix. Gray and tinted variants are redrawn pixel by
 * pixel with System.Drawing, re-encoded as PNG and decoded into Avalonia. A lock guards the
 * dictionary, so concurrent callers share one bitmap per key.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using FrontLightning.Common.Logging;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace FrontLightning.Common.Cache
{
    public class ImagesStorage : IImagesStorage
    {
        private readonly object _locker = new object();
        /// <summary>
        /// Maps a variant key to its bitmap; entries are never removed, so each variant requested
        /// stays cached for the life of the instance.
        /// </summary>
        private readonly Dictionary<string, Bitmap> _images = new Dictionary<string, Bitmap>();

        public ImagesStorage()
        {
            try
            {
                // Both asset trees are scanned recursively. The first exception, such as a file
                // that cannot be decoded as an image, ends the preload, and the remaining files
                // load only when asked for.
                var files = Directory.GetFiles(ConfigurationHelper.GetProductAssetsDirectoryFullPath, "*.*", SearchOption.AllDirectories).ToList();
                files.AddRange(Directory.GetFiles(ConfigurationHelper.GetSystemAssetsDirectoryFullPath, "*.*", SearchOption.AllDirectories).ToList());
                foreach (var file in files)
                {
                    Get(file);
                }
            }
            catch (Exception ex)
            {
                CalvaraLog.Logger?.Error($"ImagesStorage. Get all images {ex.Message}");
            }
        }

        public Bitmap Get(string name, bool isEnabled = true, Color? color = null)
        {
            Bitmap image = null;
            if (!string.IsNullOrEmpty(name))
            {
                // Key example: "a.png" disabled gives "a.png-disabled" and ignores any color;
                // enabled with color (10,20,30) gives "a.png10-20-30" with no separator after the
                // name; enabled without a color gives "a.png".
                var value = $"{name}";
                if (!isEnabled)
                {
                    value = $"{value}-disabled";
                }
                else
                {
                    if (color.HasValue)
                    {
                        value = $"{value}{color.Value.R}-{color.Value.G}-{color.Value.B}";
                    }
                }
                // This read is done under the lock; the check is repeated inside the lock before
                // adding.
                Bitmap cachedImage;
                lock (_locker)
                {
                    _images.TryGetValue(value, out cachedImage);
                }
                if (cachedImage != null)
                {
                    image = cachedImage;
                }
                else
                {
                    // Dictionary.Add throws on a duplicate key, so an entry that another thread
                    // inserted between the two locks is reused instead.
                    lock (_locker)
                    {
                        if (!_images.ContainsKey(value))
                        {
                            Bitmap selectedImage = null;
                            if (!isEnabled)
                            {
                                var bitmap = new System.Drawing.Bitmap(name);
                                selectedImage = ToGrayOrOtherColorScale(bitmap);
                            }
                            else
                            {
                                if (color != null)
                                {
                                    var bitmap = new System.Drawing.Bitmap(name);
                                    selectedImage = ToGrayOrOtherColorScale(bitmap, color);
                                }
                            }

                            // An enabled request without a color reaches this point and loads the
                            // file unchanged.
                            if (selectedImage == null)
                            {
                                selectedImage = new Bitmap(name);
                            }

                            _images.Add(value, selectedImage);
                        }

                        image = _images[value];
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// Rewrites the pixels of the given System.Drawing bitmap in place; pixels with zero alpha
        /// are skipped, and the others keep their alpha.
        /// </summary>
        private Bitmap ToGrayOrOtherColorScale(System.Drawing.Bitmap sdBitmap, Color? color = null)
        {
            Bitmap newBitmap = null;
            for (int y = 0; y < sdBitmap.Height; y++)
            {
                for (int x = 0; x < sdBitmap.Width; x++)
                {
                    var pixal = sdBitmap.GetPixel(x, y);
                    if (pixal.A > 0)
                    {
                        if (color == null)
                        {
                            // Luma weights: pixel (200,100,50) gives 59.8+58.7+5.7=124.2, rounded
                            // to 124 for all three channels.
                            int rgb = (int)Math.Round((.299 * pixal.R) + (.587 * pixal.G) + (.114 * pixal.B));
                            sdBitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(pixal.A, rgb, rgb, rgb));
                        }
                        else
                        {
                            // Every visible pixel gets the same RGB, so the image becomes a
                            // one-color silhouette with its original transparency.
                            sdBitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(pixal.A, color.Value.R, color.Value.G, color.Value.B));
                        }
                    }
                }
            }
            using (var ms = new MemoryStream())
            {
                sdBitmap.Save(ms, ImageFormat.Png);
                // Rewinding lets the decoder read the PNG from its start rather than from the end
                // position left by Save.
                ms.Position = 0;
                newBitmap = new Bitmap(ms);
            }
            return newBitmap;
        }

        public Bitmap Convert(byte[] imageByteArray)
        {
            Bitmap image = null;
            // Null input returns null; the bitmap is decoded while the stream is still open.
            if (imageByteArray != null)
            {
                using (var ms = new MemoryStream(imageByteArray))
                {
                    image = new Bitmap(ms);
                }
            }
            return image;
        }

    }
}
