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

namespace POS.Views.Controls.Cash.CommonControls;

public class WaitInfoControl : ReactiveUserControl<IWaitInfoViewModel>
{
    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    internal global::Avalonia.Controls.TextBlock lbReceived;

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    internal global::Avalonia.Controls.TextBlock lbChange;

    public WaitInfoControl()
    {
        InitializeComponent();
        this.WhenActivated(delegate(CompositeDisposable disposable)
        {
            this.WhenAnyValue((WaitInfoControl vm) => vm.ViewModel.IsVisible).ObserveOn(RxApp.MainThreadScheduler).BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);
            this.WhenAnyValue((WaitInfoControl vm) => vm.ViewModel.Received).ObserveOn(RxApp.MainThreadScheduler).BindTo(this, v => v.lbReceived.Text)
                .DisposeWith(disposable);
            this.WhenAnyValue((WaitInfoControl vm) => vm.ViewModel.Change).ObserveOn(RxApp.MainThreadScheduler).BindTo(this, v => v.lbChange.Text)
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
        global::Avalonia.Controls.INameScope scope = global::Avalonia.Controls.NameScopeExtensions.FindNameScope(this);
        this.lbReceived = scope?.Find<global::Avalonia.Controls.TextBlock>("lbReceived");
        this.lbChange = scope?.Find<global::Avalonia.Controls.TextBlock>("lbChange");
    }
}
