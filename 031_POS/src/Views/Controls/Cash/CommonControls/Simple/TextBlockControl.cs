using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.Views.Controls.Cash.CommonControls.Simple;

public class TextBlockControl : ReactiveUserControl<ITextBlockViewModel>
{
    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    internal TextBlock tbMain;

    public TextBlockControl()
        : base()
    {
        InitializeComponent();

        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(vm => vm.ViewModel.IsVisible)
            .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);

            this.WhenAnyValue(vm => vm.ViewModel.TextAligment)
                .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                .BindTo(this, v => v.tbMain.TextAlignment)
                .DisposeWith(disposable);

            this.WhenAnyValue(vm => vm.ViewModel.Text)
            .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                .BindTo(this, v => v.tbMain.Text)
                .DisposeWith(disposable);

            this.WhenAnyValue(vm => vm.ViewModel.Margin)
                .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                .Subscribe(c =>
                {
                    if (string.IsNullOrWhiteSpace(c))
                    {
                        if (tbMain.Margin.Left != 0 || tbMain.Margin.Top != 0 || tbMain.Margin.Right != 0 || tbMain.Margin.Bottom != 0)
                        {
                            tbMain.Margin = new Thickness(0, 0, 0, 0);
                        }

                        return;
                    }

                    var margin = c.Split(",");
                    if (margin.Length > 1)
                    {
                        tbMain.Margin = new Thickness(int.Parse(margin[0]), int.Parse(margin[1]), int.Parse(margin[2]), int.Parse(margin[3]));
                    }
                    else
                    {
                        tbMain.Margin = new Thickness(int.Parse(c));
                    }
                })
                .DisposeWith(disposable);

            this.WhenAnyValue(vm => vm.ViewModel.FontSize)
                .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                .Subscribe(c =>
                {
                    if (!c.HasValue)
                    {
                        if (tbMain.FontSize != 20)
                        {
                            tbMain.FontSize = 20;
                        }
                        return;
                    }

                    if (tbMain.FontSize != c.Value)
                    {
                        tbMain.FontSize = c.Value;
                    }
                })
                .DisposeWith(disposable);

            this.WhenAnyValue(vm => vm.ViewModel.TextForegroundColor)
                .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                .Subscribe(colorString =>
                {
                    if (string.IsNullOrWhiteSpace(colorString))
                    {
                        tbMain.Foreground = Brushes.Black;
                        return;
                    }

                    tbMain.Foreground = Brush.Parse(colorString);
                })
                .DisposeWith(disposable);
        });
    }

    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        POS.Models.Extensions.RenderingMeasureExtension.AddStamp();
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    [ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }

        var nameScope = this.FindNameScope();
        tbMain = nameScope?.Find<Avalonia.Controls.TextBlock>("tbMain");
    }
}
