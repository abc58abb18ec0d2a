/*
 * Holds one visual state of a button, read from its XML child element: bitmap name, Textcolor and
 * Backgrd, each null when absent.
 */
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System.Xml.Linq;

namespace POS.Models.Data;

public class ButtonStyleData
{
    public ButtonStyle Style { get; set; }

    public string Bitmap { get; set; }

    public string TextColor { get; set; }

    public string Color { get; set; }

    public ButtonStyleData(ButtonStyle style, XElement bntStyle)
    {
        Bitmap = bntStyle.Element("Bitmap")?.FirstNode?.ToString();
        TextColor = bntStyle.Element("Textcolor")?.FirstNode?.ToString();
        Color = bntStyle.Element("Backgrd")?.FirstNode?.ToString();
        Style = style;
    }
}
