/*
 * Shows one mobile order as a tappable tile. While the control is active, its visibility follows
 * the view model. Each change of Updated refreshes the title and background from the current
 * DataContext. Tapping forwards to the view model's Action.
 */
using System;
using Avalonia.Controls;
using Avalonia.ReactiveUI;
using Avalonia.Input;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Media;
using POS.Models.Extensions;


namespace POS.Views.Controls.Cash.CommonControls.Simple;

public partial class MobileOrderControl : ReactiveUserControl<IMobileOrderViewModel>
{
    public MobileOrderControl()
    {
        InitializeComponent();

        // Starts with no data context, so the tile has no view model until one is assigned from
        // outside.
        this.DataContext = null;

        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(vm => vm.ViewModel!.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);

            // Updated acts as a refresh signal, and its value is ignored. On each emission, Title,
            // IsSelect and BackgroundColor are read again from DataContext.
            this.WhenAnyValue(x => x.ViewModel!.Updated)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(_ =>
                {
                    if (DataContext is IMobileOrderViewModel item)
                    {
                        // Title, background and visibility are written only when they differ from
                        // what is shown.
                        if (Convert.ToString(lbTitle.Content) != item.Title)
                        {
                            lbTitle.Content = item.Title;
                        }

                        // A selected order is drawn white. Otherwise the tile uses the brush
                        // parsed from the view model's BackgroundColor string.
                        if (item.IsSelect)
                        {
                            if (!Equals(pnlMain.Background, Brushes.White))
                            {
                                pnlMain.Background = Brushes.White;
                            }
                        }
                        else
                        {
                            var color = Brush.Parse(item.BackgroundColor);
                            if (!Equals(pnlMain.Background, color))
                            {
                                pnlMain.Background = color;
                            }
                        }
                    }
                    else if (IsVisible)
                    {
                        IsVisible = false;
                    }
                })
                .DisposeWith(disposable);
        });
    }

    private void OrderControl_Tapped(object? sender, TappedEventArgs e)
    {
        // A tap does nothing unless DataContext holds the order's view model.
        if (DataContext is IMobileOrderViewModel vm)
        {
            vm.Action();
        }
    }

    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        RenderingMeasureExtension.AddStamp();
    }
}
