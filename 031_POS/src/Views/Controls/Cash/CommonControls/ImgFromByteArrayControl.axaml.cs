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
using FrontLightning.Common.Cache;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using Splat;

namespace POS.Views.Controls.Cash.CommonControls;

public class ImgFromByteArrayControl : ReactiveUserControl<IImageFromByteArrayContentViewModel>
{
    public ImgFromByteArrayControl()
    {
        InitializeComponent();
        DataContext = null;

        this.WhenActivated(disposable => this.WhenAnyValue(x => x.ViewModel.Update)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ => { UpdatedState(); })
            .DisposeWith(disposable));
    }

    private static IImagesStorage imagesStorage;
    protected static IImagesStorage ImagesStorage => imagesStorage ??= Locator.Current.GetService<IImagesStorage>();

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    internal Border btnMain;

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    internal Image imgNormal;

    private void UpdatedState()
    {
        if (DataContext is not IImageFromByteArrayContentViewModel vm) return;
        var img = imgNormal;
        img.Source = ImagesStorage?.Convert(vm.ImageByteArray);
    }

    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        RenderingMeasureExtension.AddStamp();
    }
    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    [ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }
        var nameScope = this.FindNameScope();
        btnMain = nameScope?.Find<global::Avalonia.Controls.Border>("btnMain");
        imgNormal = nameScope?.Find<global::Avalonia.Controls.Image>("imgNormal");
    }
}
