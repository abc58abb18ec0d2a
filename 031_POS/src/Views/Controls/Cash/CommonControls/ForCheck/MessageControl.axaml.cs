/*
 * Shows a check position's name in a text block, with the text and background coloured from the
 * view model. While the control is active, each DataContext change is handled on the main thread:
 * Name, TextColor and BackgroundTextColor are read from the new model once. Later property changes
 * on the same model are not observed. Render records a stamp after each drawing pass.
 */
using System;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables.Fluent;
using System.Reactive.Linq;
using POS.Models.Extensions;

namespace POS.Views.Controls.Cash.CommonControls.ForCheck;

public partial class MessageControl : ReactiveUserControl<ICheckPositionViewModel>
{
    /// <summary>
    /// Last applied colour strings. A brush is rebuilt only when the model's string differs from
    /// these. Because they start empty, a model with an empty colour leaves the default brush in
    /// place.
    /// </summary>
    private string backgroundTextColor = string.Empty;
    private string textColor = string.Empty;
    public MessageControl()
    {
        InitializeComponent();
        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(x => x.DataContext)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(_ => {
                    if (this.DataContext is ICheckPositionViewModel model)
                    {
                        // Text is assigned only when it differs, which avoids an unneeded property
                        // change on the control.
                        if (tbMessage.Text != model.Name)
                        {
                            tbMessage.Text = model.Name;
                        }

                        if (textColor != model.TextColor)
                        {
                            textColor = model.TextColor;
                            // A null or empty colour gives a transparent brush. Any other value
                            // must be accepted by Color.Parse, for example "#FF0000", or the parse
                            // throws inside the subscription.
                            tbMessage.Foreground = string.IsNullOrEmpty(model.TextColor)
                                ? new SolidColorBrush(Colors.Transparent)
                                : new SolidColorBrush(Color.Parse(model.TextColor));
                        }

                        if (backgroundTextColor != model.BackgroundTextColor)
                        {
                            backgroundTextColor = model.BackgroundTextColor;
                            tbMessage.Background = string.IsNullOrEmpty(model.BackgroundTextColor)
                                ? new SolidColorBrush(Colors.Transparent)
                                : new SolidColorBrush(Color.Parse(model.BackgroundTextColor));
                        }
                    }
                }).DisposeWith(disposable);
        });

    }

    public sealed override void Render(Avalonia.Media.DrawingContext context)
    {
        base.Render(context);
        // Adds a stamp after the base control has drawn itself.
        RenderingMeasureExtension.AddStamp();
    }
}
