/*
 * Draws one check position and, through nested copies of itself, its sub-positions. Each time the
 * DataContext changes while the control is active, it reads the ICheckPositionViewModel and sets
 * the deleted panel, the background, the text and colour of count, name and price, the count
 * column width and the name layout. It then fills irPositions with child controls through
 * CheckHelper. The steps run in a set order: the count width reads tbCount.Text, and the name
 * shift reads tbCount.Width.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace POS.Views.Controls.Cash.CommonControls.ForCheck;

public partial class SubPositionControl : ReactiveUserControl<ICheckPositionViewModel>
{
	/// <summary>
	/// Base width of the count column. It drops to 18 on screens narrower than 1280 logical pixels.
	/// </summary>
	private readonly int defaultSizeForFirstLevel = 30;
	/// <summary>
	/// Extra count width added for each nesting level.
	/// </summary>
	private readonly int defaultSizeForLevel = 10;

	public SubPositionControl()
    {
        InitializeComponent();
		var desktop = Application.Current.ApplicationLifetime as Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime;
		if (desktop != null)
		{
			// Converts the primary screen's pixel width to logical units, e.g. 1920 / 1.5 = 1280
			// keeps 30, while 1600 / 1.5 ≈ 1067 gives 18.
			var resultWidth = desktop.MainWindow.Screens.Primary.Bounds.Width / desktop.MainWindow.Screens.Primary.Scaling;
			if (resultWidth < 1280)
			{
				defaultSizeForFirstLevel = 18;
			}
		}

		// The subscription lives only while the control is active and is disposed on deactivation.
		this.WhenActivated(disposable =>
        {
            this
            .WhenAnyValue(x => x.DataContext)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ =>
            {
                // Можно было написать наверху через OfType<...>, но при проверке переопределения
                // сложнее понять, что происходит
                var positionViewModel = DataContext as ICheckPositionViewModel;
                // With a null or foreign DataContext, the control keeps whatever it last showed.
                if (positionViewModel == null)
                {
                    return;
                }

                pnlPos.IsVisible = positionViewModel.Deleted;

                // Color.Parse reads the colour string; an empty string leaves the row transparent.
                grPos.Background = string.IsNullOrEmpty(positionViewModel.BackgroundTextColor)
                    ? new SolidColorBrush(Colors.Transparent)
                    : new SolidColorBrush(Color.Parse(positionViewModel.BackgroundTextColor));


                // Count text must be set before its width, and the width before the name shift,
                // because each step reads the previous result.
                UI_SetCountTextAndColor(positionViewModel);
                UI_SetCountWidth(positionViewModel);

                UI_SetNameTextAndColor(positionViewModel);
                UI_ShiftNameByLevelAndCount(positionViewModel);
                UI_SetAlignmentForName(positionViewModel);
                UI_SetNameColumnSpan(positionViewModel);

                UI_SetPriceTextAndColor(positionViewModel);

                if (positionViewModel.Positions != null && positionViewModel.Positions.Count > 0)
                {
                    // The factory passed to CheckHelper builds another SubPositionControl, so
                    // every nesting level is drawn by this same class.
                    var positionInLevelOnCheck = positionViewModel.Positions.ToList();
                    CheckHelper.AddChildrenIfNotEnough(positionInLevelOnCheck, irPositions, () => { return new SubPositionControl(); });
                    CheckHelper.FillChildrenDataContextAndHideUnused(positionInLevelOnCheck, irPositions);
                }
                else
                {
                    // Existing child controls are hidden, not removed, so a later DataContext can
                    // reuse them.
                    UI_ClearAll();
                }
            })
            .DisposeWith(disposable);
        });

    }

    #region UI_Blocks

    /// <summary>
    /// A null or empty colour is no explicit colour: the text takes the check's ordinary colour.
    /// </summary>
    private static void SetTextColor(TextBlock textBlock, string color)
    {
        if (string.IsNullOrEmpty(color))
            textBlock.ClearValue(TextBlock.ForegroundProperty);
        else
            textBlock.Foreground = new SolidColorBrush(Color.Parse(color));
    }

    private void UI_SetPriceTextAndColor(ICheckPositionViewModel positionViewModel)
    {
        // Price is blank for name-only rows; otherwise a trailing space is appended.
        tbPrice.Text = positionViewModel.ShowOnlyName ? string.Empty : positionViewModel.Price + " ";

        SetTextColor(tbPrice, positionViewModel.TextColor);

    }

    /// <summary>
    /// Для текста о результатах накидки лайкарды не создаем стоимость
    /// </summary>
    private void UI_SetNameColumnSpan(ICheckPositionViewModel positionViewModel)
    {
        if (positionViewModel.ShowOnlyName)
        {
            //Если достигнуто, то нет необходимости делать проверку и опять установку ColumnSpan
            if (dcName.GetValue(Grid.ColumnSpanProperty) != 2)
            {
                dcName.SetValue(Grid.ColumnSpanProperty, 2);
            }
        }   
        else
        {
            // Controls are reused across positions, so a span of 2 left by an earlier name-only
            // row must be reset.
            if (dcName.GetValue(Grid.ColumnSpanProperty) != 1)
            {
                dcName.SetValue(Grid.ColumnSpanProperty, 1);
            }
        }
    }

    private void UI_SetAlignmentForName(ICheckPositionViewModel positionViewModel)
    {
        if (string.IsNullOrEmpty(positionViewModel.AlignmentForName))
        {
            // Resetting to Left matters here because a reused control may still hold a previous
            // alignment.
            if (tbName.TextAlignment != TextAlignment.Left)
            {
                tbName.TextAlignment = TextAlignment.Left;
            }
            return;
        }

        // The string must be a TextAlignment member name such as "Center"; Enum.Parse throws
        // ArgumentException for an unknown name.
        var resultOfCheckAlignment = (TextAlignment) Enum.Parse(typeof(TextAlignment), positionViewModel.AlignmentForName);
        if (tbName.TextAlignment != resultOfCheckAlignment)
        {
            tbName.TextAlignment = resultOfCheckAlignment;
        }
        return;
    }

    private void UI_SetCountTextAndColor(ICheckPositionViewModel positionViewModel)
    {
        tbCount.Text = positionViewModel.Count;

        SetTextColor(tbCount, positionViewModel.TextColor);
    }

    private void UI_SetCountWidth(ICheckPositionViewModel positionViewModel)
    {
        var givenNameWithStar = positionViewModel.NameWithStar;
        // With base 30: level 0 gives 30, or 0 when the count is empty. Level 1 gives 40. Level 2
        // gives 50, then 45 with a star or 55 without.
        if (positionViewModel.Level == 0)
        {
            tbCount.Width = string.IsNullOrEmpty(tbCount.Text) ? 0 : defaultSizeForFirstLevel;
        }
        else
        {
            tbCount.Width = defaultSizeForFirstLevel + defaultSizeForLevel * positionViewModel.Level;

            if (positionViewModel.Level > 1)
            {
                if (givenNameWithStar)
                {

                    // With the default level size, half is 5.
                    var halfSizeToShift = defaultSizeForLevel / 2;
                    if (tbCount.Width >= halfSizeToShift)
                    {
                        tbCount.Width -= halfSizeToShift;
                    }
                }
                else
                {
                    // Ширину размером с половинку уровня добавляет к каунту, если имя не начинается со звездочки
                    tbCount.Width += defaultSizeForLevel / 2;
                }
            }
        }
    }

    private void UI_SetNameTextAndColor(ICheckPositionViewModel positionViewModel)
    {
        tbName.Text = positionViewModel.Name;

        SetTextColor(tbName, positionViewModel.TextColor);
    }

    private void UI_ShiftNameByLevelAndCount(ICheckPositionViewModel positionViewModel)
    {
        // Width is 0 only at level 0 with an empty count.
        if (tbCount.Width > 0)
        {
            // Этот отступ был бы для отображения вложений в лайкардах
            if (positionViewModel.Level > 1 && positionViewModel.NameWithStar)
            {
                // Starred names below level 1 already had their count column narrowed, so they get
                // no extra indent.
                tbName.Margin = new(0, 0, 0, 0);
            }
            else
            {
                tbName.Margin = new(defaultSizeForLevel, 0, 0, 0);

            }
        }
        else
        {
            // Этот отступ был бы для отображения накидок лайкарды
            tbName.Margin = new(5, 0, 0, 0);
        }
    }

    private void UI_ClearAll()
    {
        // Children stay in the panel for reuse by the next DataContext.
        foreach (var child in irPositions.Children)
        {
            child.IsVisible = false;
        }
    }
    #endregion

    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        // Adds a stamp after every render of this control, once the base drawing is done.
        RenderingMeasureExtension.AddStamp();
    }
}
