/*
 * Mirrors the view model's IsVisible onto this control and refreshes the button grid whenever the
 * view model's Updated value changes. Both subscriptions are made on activation, dropped on
 * deactivation, and delivered on the UI thread.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.Views.Controls.Cash.ZoneControls;

public partial class AdditionalBtnsControl : ReactiveUserControl<IAdditionalBtnsViewModel?>
{
  public AdditionalBtnsControl()
  { 
    InitializeComponent();
    this.WhenActivated(disposable =>
    {
      this
        .WhenAnyValue(x => x.ViewModel!.IsVisible)
        .ObserveOn(RxApp.MainThreadScheduler)
        .Subscribe(c =>
        {
          // Assigns IsVisible only when it differs from the view model's value.
          if (IsVisible != c)
            IsVisible = c;
        })
        .DisposeWith(disposable);

      // The emitted value of Updated is ignored; any change to it triggers a refresh.
      this
        .WhenAnyValue(x => x.ViewModel!.Updated)
        .ObserveOn(RxApp.MainThreadScheduler)
        .Subscribe(_ => ControlInfosChanged())
        .DisposeWith(disposable);
    });
  }

  private void ControlInfosChanged()
  {
    // Does nothing when there is no view model or its BtnsViewModel is null.
    if (ViewModel?.BtnsViewModel is { } viewModel)
      btnsGridCntrl.UpdateBtns(viewModel);
  }

  [SuppressMessage("ReSharper", "HeapView.BoxingAllocation", Justification = "Silly Methods Signature")]
  public sealed override void Render(DrawingContext context)
  {
    base.Render(context);
    // Runs after the base render on each render pass.
    RenderingMeasureExtension.AddStamp();
  }
}
