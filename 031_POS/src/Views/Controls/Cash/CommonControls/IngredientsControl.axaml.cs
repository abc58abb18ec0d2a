/*
 * Avalonia control that shows up to four header buttons and six ingredient rows from an
 * IIngredientsViewModel. While the control is active, it watches the view model's Updated,
 * IsVisible and Title. Each Updated change re-points the DataContext of named child controls slot
 * by slot, so array positions in the view model map to XAML control names. Slots with no matching
 * array entry get null contexts, empty text and hidden labels.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Controls;
using Avalonia.ReactiveUI;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.Views.Controls.Cash.CommonControls;

public partial class IngredientsControl : ReactiveUserControl<IIngredientsViewModel>
{
    
    /// <summary>
    /// Suffixes joined to prefixes such as "btnHeader" or "lbIngrName" to find XAML controls, so
    /// their counts cap the slots shown and every combined name must exist, because the lookups are
    /// dereferenced with the null-forgiving operator.
    /// </summary>
    private readonly string[] controlTopNames = ["First", "Second", "Third", "Fourth"];
    private readonly string[] controlNames = ["First", "Second", "Third", "Fourth", "Fifth", "Sixth"];
    
    public IngredientsControl()
    {
        InitializeComponent();

        this.WhenActivated(disposable =>
        {
            // Subscriptions end on deactivation through the disposable, and marshal to the UI
            // thread because the handler touches controls.
            this.WhenAnyValue(x => x.ViewModel.Updated).ObserveOn(RxApp.MainThreadScheduler).Subscribe(_ =>
            {
                MapDataContextForBtns();
            }).DisposeWith(disposable);
            
            this.WhenAnyValue(x => x.ViewModel.IsVisible).ObserveOn(RxApp.MainThreadScheduler).BindTo(this, @_ => @_.IsVisible).DisposeWith(disposable);
            this.WhenAnyValue(x => x.ViewModel.Title)
                .ObserveOn(RxApp.MainThreadScheduler).BindTo(this, @_ => @_.lbName.Content).DisposeWith(disposable);
        });

    }

    private void MapDataContextForBtns()
    {
        // Reads DataContext rather than ViewModel, so nothing changes unless the context
        // implements the interface.
        if (DataContext is IIngredientsViewModel vm)
        {
            for (var i = 0; i < controlTopNames.Length; i++)
            {
                IButtonTopViewModel topButtonVm = null;
                // With two top ingredients, slots First and Second get their HeaderBtn while Third
                // and Fourth get null.
                if (i < vm.TopIngredients.Length)
                {
                    topButtonVm = vm.TopIngredients[i].HeaderBtn;
                }

                this.FindControl<TopBtnControl>($"btnHeader{controlTopNames[i]}")!.DataContext = topButtonVm;
            }
            
            
            for (var i = 0; i < controlNames.Length; i++)
            {
                var brd = this.FindControl<Border>($"brd{controlNames[i]}");
                // The "line" class is kept only for an existing row with ShowLine set, and the Any
                // checks stop the class being added twice.
                if (i < vm.Ingredients.Length && vm.Ingredients[i].ShowLine)
                {
                    if (!brd!.Classes.Where(c => c == "line").Any())
                        brd.Classes.Add("line");
                }
                else
                {
                    if (brd!.Classes.Where(c => c == "line").Any())
                        brd.Classes.Remove("line");
                }

                IButtonContentViewModel minusVm = null;
                IButtonContentViewModel plusVm = null;
                IButtonContentViewModel iconVm = null;
                if (i < vm.Ingredients.Length)
                {
                    minusVm = vm.Ingredients[i].MinusButton;
                    plusVm = vm.Ingredients[i].PlusButton;
                    iconVm = vm.Ingredients[i].Icon;
                }
                var minusBtn = this.FindControl<BtnControl>($"btnMinus{controlNames[i]}")!;
                // Reassigns only when the instance differs, so an unchanged button keeps its
                // current context.
                if (!ReferenceEquals(minusBtn.DataContext, minusVm))
                {
                    minusBtn.DataContext = minusVm;
                }

                var plusBtn = this.FindControl<BtnControl>($"btnPlus{controlNames[i]}")!;
                if (!ReferenceEquals(plusBtn.DataContext, plusVm))
                {
                    plusBtn.DataContext = plusVm;
                }


                var iconBtn = this.FindControl<BtnControl>($"btnIcon{controlNames[i]}")!;


                if (!ReferenceEquals(iconBtn.DataContext, iconVm))
                {
                    iconBtn.DataContext = iconVm;
                }




                var name = string.Empty;
                var cost = string.Empty;
                var isShow = false;
                if (i < vm.Ingredients.Length)
                {
                    name = vm.Ingredients[i].Title;
                    cost = vm.Ingredients[i].Cost;
                    isShow = vm.Ingredients[i].IsVisible;
                }
                var lbName = this.FindControl<Label>($"lbIngrName{controlNames[i]}");
                var lbCost = this.FindControl<Label>($"lbIngrCost{controlNames[i]}");

                // Rows past the end of Ingredients are hidden and their text cleared, so stale
                // values from an earlier update do not remain.
                lbCost.IsVisible = lbName.IsVisible = isShow;
                lbName.Content = name;
                lbCost.Content = cost;
                
            }
        }
    }


    public sealed override void Render(Avalonia.Media.DrawingContext context)
    {
        base.Render(context);
        // A stamp is recorded after each base render of this control.
        RenderingMeasureExtension.AddStamp();
    }
}
