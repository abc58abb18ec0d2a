using System.CodeDom.Compiler;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.Views.Controls.Cash.CommonControls.Simple;

public class BlueLineControl : ReactiveUserControl<IBlueLineViewModel>
{
    public BlueLineControl()
    {
        InitializeComponent();
        this.WhenActivated(delegate(CompositeDisposable disposable)
        {
            this.WhenAnyValue((BlueLineControl vm) => vm.ViewModel.IsVisible).ObserveOn(RxApp.MainThreadScheduler).BindTo(this, (BlueLineControl v) => v.IsVisible)
                .DisposeWith(disposable);
        });
    }

    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        RenderingMeasureExtension.AddStamp();
    }

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true) {
        if (loadXaml) {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
