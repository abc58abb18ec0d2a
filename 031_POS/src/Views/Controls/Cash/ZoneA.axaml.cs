using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using POS.Models.Extensions;

namespace POS.Views.Controls.Cash;

public class ZoneA : UserControl
{
    public ZoneA()
    {
        InitializeComponent();
    }

    public sealed override void Render(Avalonia.Media.DrawingContext context)
    {
        base.Render(context);
        RenderingMeasureExtension.AddStamp();
    }

#pragma warning disable AVN:GEN2001 // Unused namescope
    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    [ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
#pragma warning restore AVN:GEN2001 // Unused namescope
}
