/*
 * Keeps this control's visibility in step with its view model and rebuilds the button grid from
 * BtnsViewModel each time the view model's Updated value changes. The subscriptions exist only
 * while the control is activated and are observed on the UI thread.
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

public partial class AdditionalTopBtnsControl : ReactiveUserControl<IAdditionalTopBtnsViewModel?>
{
  private const int limitColumn = 10;
  public AdditionalTopBtnsControl()
  {
    InitializeComponent();

    this.WhenActivated(disposable =>
    {
      this
        .WhenAnyValue(x => x.ViewModel!.IsVisible)
        .ObserveOn(RxApp.MainThreadScheduler)
        .Subscribe(c =>
        {
          // Writes IsVisible only when the view model's value differs from the current one.
          if (IsVisible != c)
            IsVisible = c;
        })
        .DisposeWith(disposable);

      // The value of Updated is discarded; only the fact that it changed matters here.
      this
        .WhenAnyValue(x => x.ViewModel!.Updated)
        .ObserveOn(RxApp.MainThreadScheduler)
        .Subscribe(_ => ControlInfosChanged())
        .DisposeWith(disposable);
    });
  }

  private void ControlInfosChanged()
  {
    // Skips the grid update when either the view model or its BtnsViewModel is missing.
    if (ViewModel?.BtnsViewModel is { } viewModel)
      btnsGridCntrl.UpdateBtns(viewModel);
  }

  [SuppressMessage("ReSharper", "HeapView.BoxingAllocation", Justification = "Silly Methods Signature")]
  public sealed override void Render(DrawingContext context)
  {
    base.Render(context);
    // Called after the base render on every render pass.
    RenderingMeasureExtension.AddStamp();
  }
}
