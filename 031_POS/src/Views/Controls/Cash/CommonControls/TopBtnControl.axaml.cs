using System;
using System.CodeDom.Compiler;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.Views.Controls.Cash.CommonControls;

public class TopBtnControl : ReactiveUserControl<IButtonTopViewModel>
{
    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    internal global::Avalonia.Controls.Button btnTop;

    public IBrush PrsOverBrg { get; set; }

    public IBrush PrsOverFrg { get; set; }

    public TopBtnControl()
    {
        InitializeComponent();
        DataContext = null;
        IsVisible = false;
        this.WhenActivated(delegate(CompositeDisposable disposable)
        {
            this.BindCommand(base.ViewModel, vm => vm.ClickCommand, v => v.btnTop).DisposeWith(disposable);
            this.WhenAnyValue((TopBtnControl x) => x.ViewModel.IsVisible).ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(delegate(bool c)
                {
                    base.IsVisible = c;
                })
                .DisposeWith(disposable);
            this.WhenAnyValue((TopBtnControl x) => x.ViewModel.Updated).ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(delegate
                {
                    UpdatedState();
                })
                .DisposeWith(disposable);
        });
    }

    private void UpdatedState()
    {
        if (DataContext is IButtonTopViewModel buttonTopViewModel)
        {
            base.IsVisible = buttonTopViewModel.IsVisible;
            btnTop.Content = buttonTopViewModel.Text;
            btnTop.Background = ((!string.IsNullOrEmpty(buttonTopViewModel.Background)) ? new SolidColorBrush(Color.Parse(buttonTopViewModel.Background)) : new SolidColorBrush(Colors.Transparent));
            btnTop.Foreground = ((!string.IsNullOrEmpty(buttonTopViewModel.Foreground)) ? new SolidColorBrush(Color.Parse(buttonTopViewModel.Foreground)) : new SolidColorBrush(Colors.Transparent));
            PrsOverBrg = (string.IsNullOrEmpty(buttonTopViewModel.PressedBackground) ? new SolidColorBrush(Colors.Transparent) : new SolidColorBrush(Color.Parse(buttonTopViewModel.PressedBackground)));
            PrsOverFrg = (string.IsNullOrEmpty(buttonTopViewModel.PressedForeground) ? new SolidColorBrush(Colors.Transparent) : new SolidColorBrush(Color.Parse(buttonTopViewModel.PressedForeground)));
        }
        else if (base.IsVisible)
        {
            base.IsVisible = false;
        }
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
        this.btnTop = scope?.Find<global::Avalonia.Controls.Button>("btnTop");
    }
}
