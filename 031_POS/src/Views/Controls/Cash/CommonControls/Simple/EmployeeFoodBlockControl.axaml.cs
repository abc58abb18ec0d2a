/*
 * Shows a block of text boxes and a description label that mirror the view model's TabNumber, Pbo,
 * SurName, Name and Description values. The constructor loads the markup and looks up the named
 * controls, then sets up one subscription per property. Each subscription is created when the view
 * activates and disposed when it deactivates, and it copies every new value on the UI thread. Each
 * render also adds a stamp through RenderingMeasureExtension.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using Avalonia.Media;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.Views.Controls.Cash.CommonControls.Simple;

/// <summary>
/// Interaction logic for EmployeeFoodBlockControl.axaml
/// </summary>
public class EmployeeFoodBlockControl : ReactiveUserControl<IEmployeeFoodBlockViewModel>
{
    /// <summary>
    /// Set by InitializeComponent, which must run before the activation subscriptions below use
    /// these fields.
    /// </summary>
    internal Label lbNum;
    internal Label lbPbo;
    internal TextBox tbNum;
    internal TextBox tbPbo;
    internal Label lbFam;
    internal Label lbName;
    internal TextBox tbSurname;
    internal TextBox tbName;
    internal Label tbDesc;
    internal Label lbOrder;

    public EmployeeFoodBlockControl()
    {
        InitializeComponent();
        // The disposable d ends the subscription on deactivation, and ObserveOn makes sure the
        // control is changed on the main thread.
        this.WhenActivated((d) => this.WhenAnyValue(vm => vm.ViewModel.TabNumber)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe((c) => {
                tbNum.Text = c;
                // The caret moves to the end of the new text only when it is not null, so text
                // "123" puts the caret at index 3.
                if (tbNum.Text != null)
                    tbNum.CaretIndex = tbNum.Text.Length;
            })
            .DisposeWith(d)
        );
        this.WhenActivated((d) => this.WhenAnyValue(vm => vm.ViewModel.Pbo)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe((c) => {
                tbPbo.Text = c;
            })
            .DisposeWith(d)
        );
        
        this.WhenActivated((d) => this.WhenAnyValue(vm => vm.ViewModel.SurName)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe((c) => {
                tbSurname.Text = c;
            })
            .DisposeWith(d)
        );
        
        this.WhenActivated((d) => this.WhenAnyValue(vm => vm.ViewModel.Name)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe((c) => {
                tbName.Text = c;
            })
            .DisposeWith(d)
        );
        this.WhenActivated((d) => this.WhenAnyValue(vm => vm.ViewModel.Description)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe((c) => {
                // tbDesc is a Label, so the description goes to Content rather than Text.
                tbDesc.Content = c;
            })
            .DisposeWith(d)
        );
    }
    
    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        // Adds the stamp after the base drawing has finished, once per Render call.
        RenderingMeasureExtension.AddStamp();
    }
    
    /// <summary>
    /// If loadXaml is false, no markup is loaded and the lookups use whatever name scope already
    /// exists. A missing scope or element leaves the field null even with the null-forgiving
    /// operator.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [MemberNotNull(nameof(lbNum))]
    [MemberNotNull(nameof(lbPbo))]
    [MemberNotNull(nameof(tbNum))]
    [MemberNotNull(nameof(tbPbo))]
    [MemberNotNull(nameof(lbFam))]
    [MemberNotNull(nameof(lbName))]
    [MemberNotNull(nameof(tbSurname))]
    [MemberNotNull(nameof(tbName))]
    [MemberNotNull(nameof(tbDesc))]
    [MemberNotNull(nameof(lbOrder))]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }
        var nameScope = this.FindNameScope();
        lbNum = nameScope?.Find<Label>("lbNum")!;
        lbPbo = nameScope?.Find<Label>("lbPbo")!;
        tbNum = nameScope?.Find<TextBox>("tbNum")!;
        tbPbo = nameScope?.Find<TextBox>("tbPbo")!;
        lbFam = nameScope?.Find<Label>("lbFam")!;
        lbName = nameScope?.Find<Label>("lbName")!;
        tbSurname = nameScope?.Find<TextBox>("tbSurname")!;
        tbName = nameScope?.Find<TextBox>("tbName")!;
        tbDesc = nameScope?.Find<Label>("tbDesc")!;
        lbOrder = nameScope?.Find<Label>("lbOrder")!;
    }
}
