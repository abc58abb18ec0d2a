/*
 * Shows a view model's loading steps in a status control placed in the main grid, and scales its
 * text with the hosting window's width. The status control is built in code, given a tap callback
 * and added to the grid in the constructor. On activation, the view model's visibility and step
 * list are bound on the main thread. Once attached to a window, the font size is set immediately
 * and again on each resize. Tapping a step that has messages opens a modal error window.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using Avalonia.Styling;
using Avalonia.VisualTree;
using ComponentsLightning;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Xml.Linq;
using LoadingStatus.UI.DataTypes;
using LoadingStatus.UI.Views;
using LoadingStatus.UI.Views.Controls;
using POS.ViewModels.Cash.Components.Simple.ForGrid;

namespace POS.Views.Controls.Cash.CommonControls;

public partial class ProgressDocControl : ReactiveUserControl<IProgressDocViewModel>
{
    private readonly LoadingStatusControl loadingControl;

    public ProgressDocControl()
    {
        InitializeComponent();

        loadingControl = new LoadingStatusControl();

        AttachedToVisualTree += (sender, e) =>
        {
            if(this.GetVisualRoot() is Window window)
            {
                UpdateFontSize(window.Bounds.Size);

                // Follows later window resizes so the font keeps tracking the window width.
                window.GetObservable(Visual.BoundsProperty).Subscribe(Observer.Create<Rect>(bounds =>
                {
                    UpdateFontSize(bounds.Size);
                }));
            }
        };

        loadingControl.SetTappedCallback(ErrorTapped);

        mainGrid.Children.Add(loadingControl);

        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(vm => vm.ViewModel.IsVisible).ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);

            this.WhenAnyValue(vm => vm.ViewModel.Steps).ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.loadingControl.ItemsSource)
                .DisposeWith(disposable);
        });
    }

    private void ErrorTapped(Control control, ILoadingComponent context)
    {
        // Only steps carrying at least one message open the error window; null or empty message
        // arrays make the tap do nothing.
        if (context.Messages is not null && context.Messages.Length > 0)
        {
            var window = TopLevel.GetTopLevel(this) as Window;

            var errorWindow = new ErrorsWindow();

            errorWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            errorWindow.DataContext = context;
            errorWindow.Width = 800;
            errorWindow.Height = 600;
            errorWindow.FontSize = 18;

            // Copies the owner's Topmost flag so the dialog's stacking matches its owner.
            errorWindow.Topmost = window.Topmost;

            errorWindow.ShowDialog(window);
        }
    }

    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        RenderingMeasureExtension.AddStamp();
    }

    private void UpdateFontSize(Size clientSize)
    {
        var width = clientSize.Width;
        // Widths under 700 give 16 and anything else gives 24; for example, a 640-wide window gets
        // 16 and a 1024-wide one gets 24.
        double fontSize = width < 700 ? 16 : 24;

        loadingControl.FontSize = fontSize;

        // Matches the first style whose selector text contains textblock in any case; a
        // replacement is made only when such a style already exists.
        var style = Styles.FirstOrDefault(x => ((Style)x).Selector.ToString().ToLower().Contains("textblock"));

        if (style is not null)
        {
            Styles.Remove(style);

            Style textBlockStyle = new Style(x => x.OfType<TextBlock>())
            {
                Setters =
                {
                    new Setter(TextBlock.FontSizeProperty, fontSize),
                    new Setter(TextBlock.FontFamilyProperty, new FontFamily("Consolas"))
                }
            };

            Styles.Add(textBlockStyle);
        }
    }
}
