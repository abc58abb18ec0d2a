/*
 * On each render, after the base rendering, this version display records a stamp through
 * RenderingMeasureExtension.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using POS.Models.Extensions;

namespace POS.Views.Controls;

public partial class VersionControl : UserControl
{
    public VersionControl()
    {
        InitializeComponent();
    }

    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        RenderingMeasureExtension.AddStamp();
    }
}
