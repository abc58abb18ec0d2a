/*
 * Holds an image, given as a string, with its colors and display type.
 */
namespace POS.Models.Interfaces;

public interface IImageInfo : IInfo
{
    string TextColor { get; set; }
    string Color { get; set; }
    string Image { get; set; }
    string DisplayType { get; set; }
}
