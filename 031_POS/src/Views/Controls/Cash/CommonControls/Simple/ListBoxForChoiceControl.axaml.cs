/*
 * Shows a view model's key/value choices in a list box and passes item clicks to it. While the
 * control is active, its visibility follows the view model. Each change of the view model's
 * Updated value reloads the items, but only when the collection instance differs, and then
 * reselects SelectedPosition. Items keyed "-1" can't be chosen: selecting one snaps back to the
 * view model's position, and clicking one calls nothing. Selection changes are not reported to the
 * view model; only pointer presses reach its Action.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using Avalonia.Media;
using Avalonia.Styling;
using FrontLightning.Common.Logging;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.Views.Controls.Cash.CommonControls.Simple;

public partial class ListBoxForChoiceControl : ReactiveUserControl<IListBoxForChoiceViewModel>
{
    public ListBoxForChoiceControl()
    {
        InitializeComponent();
        // This handler is attached in the constructor, outside WhenActivated, so the "-1" guard
        // holds for the control's whole life and not only while it is activated.
        lsbChoice.SelectionChanged += LsbChoiceOnSelectionChanged;
        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(vm => vm.ViewModel!.IsVisible)
            .ObserveOn(RxApp.MainThreadScheduler)
            .BindTo(this, v => v.IsVisible)
            .DisposeWith(disposable);
            
            this.WhenAnyValue(vm => vm.ViewModel!.Updated)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(v =>
                {
                    if (DataContext is IListBoxForChoiceViewModel viewModel)
                    {
                        // The reference comparison means signalling the same collection again only
                        // restores the index and does not reassign the items.
                        if (lsbChoice.ItemsSource != viewModel.Choices)
                            lsbChoice.ItemsSource = viewModel.Choices;
                        lsbChoice.SelectedIndex = viewModel.SelectedPosition;
                    }
                })
                .DisposeWith(disposable);
        });

    }

    private void LsbChoiceOnSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (sender is ListBox lsbChoice)
        {
            var selected = lsbChoice.SelectedItem;
            if (selected is KeyValuePair<string, string> kvp && kvp.Key == "-1")
            {
                var model = DataContext as IListBoxForChoiceViewModel;
                // Writing SelectedIndex raises SelectionChanged again. This check ends that second
                // pass even when SelectedPosition itself points at a "-1" item.
                if (model!.SelectedPosition != lsbChoice.SelectedIndex)
                {
                    lsbChoice.SelectedIndex = model.SelectedPosition;
                }
            }
        }
    }

    public void lsbChoice_Item_OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        var model = DataContext as IListBoxForChoiceViewModel;
        var lsbChoiceItem = sender as Panel;
        if (model != null && lsbChoiceItem != null)
        {
            try
            {
                // The pressed panel's DataContext is its item. A null context or a
                // non-KeyValuePair value throws here, and the catch below logs it.
                var kvp = (KeyValuePair<string, string>)lsbChoiceItem.DataContext!;
                if (kvp.Key != "-1")
                {
                    model.Action(kvp.Key);
                }
            }
            catch (Exception exception)
            {
                CalvaraLog.Logger?.Error(exception.Message + exception.StackTrace);
            }
            
        }
    }
    
    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        // Adds a stamp after every base render of this control.
        RenderingMeasureExtension.AddStamp();
    }
}
