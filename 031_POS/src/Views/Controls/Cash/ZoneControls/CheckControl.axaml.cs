using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using POS.Views.Controls.Cash.CommonControls.ForCheck;
using ReactiveUI;

namespace POS.Views.Controls.Cash.ZoneControls;

/// <summary>
/// Чек (зона A): номер заказа, сообщения над позициями, позиции с выбранной строкой и множитель
/// количества. Перерисовывается по каждому обновлению модели чека (Updated).
/// </summary>
public partial class CheckControl : ReactiveUserControl<ICheckViewModel>
{
    public CheckControl()
    {
        InitializeComponent();
        this.WhenActivated(disposable =>
        {
            // This fires once on activation and again on each Updated change. Fill touches
            // controls, so it is moved to the UI thread, and the subscription ends on
            // deactivation.
            this.WhenAnyValue(x => x.ViewModel!.Updated)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(_ => Fill())
                .DisposeWith(disposable);
        });
    }

    private void Fill()
    {
        // Before a view model is set there is nothing to show.
        if (ViewModel is not { } check)
            return;
        tbNumberOrder.Text = check.NumberOrder;
        tbInfoRight.Text = check.AdditionalInfoRight;
        tbBtnText.Text = check.BtnText;

        // The messages are rebuilt from scratch on each update, and the panel is hidden when none
        // remain.
        pnlMessages.Children.Clear();
        // An empty or null colour means no background.
        pnlMessages.Background = string.IsNullOrEmpty(check.BackGroundForMessages) ? null : Brush.Parse(check.BackGroundForMessages);
        // Null Messages is treated as an empty list.
        foreach (var message in check.Messages ?? new())
            pnlMessages.Children.Add(new MessageControl { DataContext = message });
        pnlMessages.IsVisible = pnlMessages.Children.Count > 0;

        pcPositions.IsActiveAction = check.SelectEnabled;
        pcPositions.SelectedIndex = check.SelectedIndex;
        pcPositions.ScrollDown = check.ScrollDown;
        pcPositions.ItemsSource = check.Positions;
    }

    /// <summary>
    /// Each rendered frame adds a stamp for the rendering measurement.
    /// </summary>
    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        RenderingMeasureExtension.AddStamp();
    }
}
