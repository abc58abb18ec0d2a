using System.CodeDom.Compiler;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace POS.Views.Controls.Cash.ZoneControls
{
    public class CashierHeaderControl : UserControl
    {
        [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
        internal Avalonia.Controls.Grid gridChashier;

        public CashierHeaderControl()
        {
            this.InitializeComponent();
        }
        public sealed override void Render(Avalonia.Media.DrawingContext context)
        {
            base.Render(context);
        }
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml)
            {
                AvaloniaXamlLoader.Load(this);
            }

            this.gridChashier = this.FindNameScope()?.Find<Avalonia.Controls.Grid>("gridChashier");
        }
    }
}
