/*
 * While active, binds the control's visibility and its lbMain label text one way from the view
 * model, switching to the UI thread first; also records a stamp after each render.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;



namespace POS.Views.Controls.Cash.CommonControls.Simple;




public partial class HeaderControl : ReactiveUserControl<IHeaderPageViewModel>
{
    public HeaderControl()
    {
        InitializeComponent();
        
        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(vm => vm.ViewModel.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);

            // ObserveOn moves each new Text value onto the UI thread before it is written to
            // lbMain, whichever thread raised the change.
            this.WhenAnyValue(vm => vm.ViewModel.Text)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.lbMain.Text)
                .DisposeWith(disposable);
        });
    }
    
    #region Overrides
    /// <summary>
    /// The base render runs before the stamp is recorded, once per render pass.
    /// </summary>
    public sealed override void Render(Avalonia.Media.DrawingContext context)
    {
        base.Render(context);
        
        RenderingMeasureExtension.AddStamp();
    }
    #endregion
}
