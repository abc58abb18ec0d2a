/*
 * Shows an on-screen keyboard whose key layout depends on the view model's language and caps-lock
 * state. When the view model's Updated value changes, UpdatedChanged builds a 5×12 button grid the
 * first time a language/caps pair is seen, adds it to GridsMain and caches it. It then shows only
 * the grid for the current pair. A separate subscription hides the control when the view model's
 * IsVisible turns false. Each render also records a stamp through RenderingMeasureExtension.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Controls;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using POS.Models.Extensions;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.Views.Controls.Cash.CommonControls;

public partial class KeyboardControl : ReactiveUserControl<IKeyboardViewModel>
{
    /// <summary>
    /// Cache keyed by language and then caps-lock state. Each grid is built and filled once; later
    /// updates only toggle its visibility, so ControlInfos that change afterwards are not
    /// reapplied.
    /// </summary>
    private readonly Dictionary<KeyboardLanguage, Dictionary<KeyboardCapsLock, Grid>> grids = new();
    /// <summary>
    /// Five equal rows and twelve equal columns, matching limitRow and limitColumn.
    /// </summary>
    private const string rowDefinitions = "1*,1*,1*,1*,1*";
    private const string columnDefinitions = "1*,1*,1*,1*,1*,1*,1*,1*,1*,1*,1*,1*";
    
    private const int limitRow = 5;
    private const int limitColumn = 12;

    public KeyboardControl()
    {
        InitializeComponent();

        this.WhenActivated(
            disposable =>
            {
                // Each change of Updated re-runs UpdatedChanged on the UI thread.
                this.WhenAnyValue(vm => vm.ViewModel.Updated)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ => UpdatedChanged())
                    .DisposeWith(disposable);
                
                this.WhenAnyValue(vm => vm.ViewModel.IsVisible)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(c =>
                    {
                        // This handler only hides the control. Showing it again happens in
                        // UpdatedChanged, which copies the view model's IsVisible.
                        if (!c && IsVisible)
                        {
                            IsVisible = false;
                        }
                    })
                    .DisposeWith(disposable);
                
            });
    }

    private void UpdatedChanged()
    {
        if (DataContext is IKeyboardViewModel dataContext)
        {
            IsVisible = dataContext.IsVisible;
            
            Grid? newItem = null;
            
            // A grid is created only for a pair with no cached entry. Otherwise newItem stays null
            // and the button-filling step is skipped.
            if (!grids.ContainsKey(dataContext.KeyboardLanguage) 
                || !grids[dataContext.KeyboardLanguage].ContainsKey(dataContext.KeyboardCapsLock))
            {
                if (!grids.ContainsKey(dataContext.KeyboardLanguage))
                {
                    Dictionary<KeyboardCapsLock, Grid> value = new Dictionary<KeyboardCapsLock, Grid>();
                    grids.Add(dataContext.KeyboardLanguage, value);
                }
                
                var item = grids[dataContext.KeyboardLanguage];
                
                newItem = new Grid();
                newItem.RowDefinitions = new RowDefinitions(rowDefinitions);
                newItem.ColumnDefinitions = new ColumnDefinitions(columnDefinitions);
                
                item.Add(dataContext.KeyboardCapsLock, newItem);
                
                GridsMain.Children.Add(newItem);
            }

            if (newItem != null)
            {
                int row = 0;
                int column = 0;
                // Buttons are placed left to right, wrapping to the next row after column 11.
                var infos = dataContext.Btns[dataContext.KeyboardLanguage][dataContext.KeyboardCapsLock].ControlInfos;
                if (infos != null)
                {
                    foreach (var buttonContentViewModel in infos)
                    {
                        var c = new BtnControl();
                        c.SetValue(Grid.RowProperty, row);
                        c.SetValue(Grid.ColumnProperty, column);
                        // The key at row 3, column 11 spans down into the last row.
                        if (row == 3 && column == 11)
                        {
                            c.SetValue(Grid.RowSpanProperty, 2);
                        }
                        
                        // In the last row, column is set to the last cell the span covers, so the
                        // increment below moves past the span. Traced, the buttons land at columns
                        // 0 (span 2), 2 (span 2), 4 (span 5, covering 4–8), 9, 10 and 11.
                        if (row == 4 && column == 0)
                        {
                            c.SetValue(Grid.ColumnSpanProperty, 2);
                            column = 1;
                        }
                        
                        if (row == 4 && column == 2)
                        {
                            c.SetValue(Grid.ColumnSpanProperty, 2);
                            column = 3;
                        }
                        
                        if (row == 4 && column == 4)
                        {
                            c.SetValue(Grid.ColumnSpanProperty, 5);
                            column = 8;
                        }
                        
                        if (row == 4 && column == 9)
                        {
                            c.SetValue(Grid.ColumnSpanProperty, 1);
                            column = 9;
                        }
                        
                        if (row == 4 && column == 10)
                        {
                            c.SetValue(Grid.ColumnSpanProperty, 1);
                            column = 10;
                        }
                        
                        c.DataContext = buttonContentViewModel;
                        newItem.Children.Add(c);

                        // After row 4, column 11, column reaches 12 and row becomes 5, which ends
                        // the loop. At most 4×12+6 = 54 buttons are placed, and any further infos
                        // are ignored.
                        column++;
                        if (column == limitColumn)
                        {
                            row++;
                            column = 0;
                        }

                        if (row == limitRow)
                        {
                            break;
                        }
                    }
                }
            }

            // Makes only the grid for the current language and caps state visible, whether it was
            // just built or cached.
            foreach (var language in grids)
            {
                foreach (var caps in language.Value)
                {
                    caps.Value.IsVisible =
                        language.Key == dataContext.KeyboardLanguage &&
                        caps.Key == dataContext.KeyboardCapsLock;
                }
            }
        }
    }

    public sealed override void Render(Avalonia.Media.DrawingContext context)
    {
        // The base render runs first, and the stamp is added after it on every render pass.
        base.Render(context);
        RenderingMeasureExtension.AddStamp();
    }
}
