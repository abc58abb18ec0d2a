/*
 * Hosts popup content in a window and, driven by its view model's change notifications, opens,
 * swaps or closes a nested UniversalModal for the popup model exposed by its DataContext. Each
 * Updated signal runs PopupChanged, which compares the current ActionType with the last one seen.
 * DoChangeDialog closes any child first, then shows the new one modally with this window as owner.
 * A show request made before this window has opened is stored and replayed once in OnOpened.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using FrontLightning.Common.Configs;
using FrontLightning.Common.Enums;
using POS.ViewModels.Interfaces;
using POS.Views.Controls;
using POS.Views.Controls.Cash.ZoneControls;
using POS.Views.Diagnostics;
using POS.Views.Interfaces;
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using POS.Models.Extensions;

namespace POS.Views.ModalWindows
{
	public partial class UniversalModal : ReactiveWindow<IPopupWindowViewModel>, IStylesWindow
	{
		public int textSizeSmall { get; set; } = 11;
		public int textSizeVerySmall { get; set; } = 11;
		public int FontSizeForPosition { get; set; } = 16;

		public int FontSizeForHead { get; set; } = 15;

		public int buttonsFontSize { get; set; } = 30;
		public int textSize { get; set; } = 15;

		public double BaseWidth { get; set; } = 640;
		public double BaseHeight { get; set; } = 320;

		/// <summary>
		/// Holds at most one pending show request queued before OnOpened; it runs once and is then
		/// cleared.
		/// </summary>
		private Action actionAfterOpen;
		private bool isOpened;
		/// <summary>
		/// The child window now shown for the popup model; it is null when none is open, so
		/// DoCloseDialog can safely be called again.
		/// </summary>
		private UniversalModal dialog;
		/// <summary>
		/// Last popup type handled, used to ignore repeated Updated notifications that carry the
		/// same type.
		/// </summary>
		private InputType? actionType;

		public UniversalModal()
		{
			SetTextSizes();
			this.InitializeComponent();
			if (!CalvaraSettings.Settings.ShowCursor) Cursor = new Cursor(StandardCursorType.None);
			if (CalvaraSettings.Settings.AlwaysOnTop) Topmost = true;

			this.WhenActivated(disposable =>
			{
				this.WhenAnyValue(x => x.ViewModel.Updated)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(_ =>
				{

					// Reads ActionType from DataContext, not from the observed value; a
					// DataContext that is not a popup model counts as no popup and closes the
					// child.
					PopupChanged((DataContext as IPopupWindowViewModel)?.ActionType);

				})
				.DisposeWith(disposable);

				this.WhenAnyValue(x => x.ViewModel.IsPreLoading)
							.ObserveOn(RxApp.MainThreadScheduler)
							.Subscribe(c => preLoaderControl.IsVisible = c)
							.DisposeWith(disposable);

				this.WhenAnyValue(x => x.ViewModel.IsPosTopmost)
							.ObserveOn(RxApp.MainThreadScheduler)
							.Subscribe(_ =>
							{
								var currentDialog = DataContext as IPopupWindowViewModel;
								if (currentDialog != null)
								{
									this.Topmost = currentDialog.IsPosTopmost;
								}
							})
							.DisposeWith(disposable);
			});

		}

		protected override void OnOpened(EventArgs e)
		{
			base.OnOpened(e);

			// DoShowDialogAsync checks this flag to decide between showing now and deferring to
			// this method.
			isOpened = true;
			if (actionAfterOpen != null)
			{
				actionAfterOpen();
				actionAfterOpen = null;
			}
		}
		protected override void OnClosing(WindowClosingEventArgs e)
		{
			base.OnClosing(e);
			// Returns focus to the owning window so it becomes active again as this modal goes
			// away.
			ActivateOwnerWindow();
		}  
		private void ActivateOwnerWindow()
		{
			if (Owner != null)
			{
				Owner.Activate();
			}
		}

		private async Task DoShowDialogAsync()
		{
			if (isOpened)
			{
				if (DataContext is IWindowWithPopupViewModel windowViewModel && windowViewModel.Modal is { } dialogViewModel)
				{
					// The child inherits this window's base size and scales it by the popup
					// model's factors, e.g. 640 × 0.5 gives a width of 320 and 320 × 1 a height of
					// 320.
					dialog = new UniversalModal
					{
						BaseWidth = BaseWidth,
						BaseHeight = BaseHeight,
						WindowStartupLocation = WindowStartupLocation.CenterScreen,
						Background = Background,
						SystemDecorations = SystemDecorations.None,
						Width = BaseWidth * dialogViewModel.Width,
						Height = BaseHeight * dialogViewModel.Height,
						DataContext = dialogViewModel
					};

					// This await completes only when the child window closes.
					await dialog.ShowDialog<IPopupWindowViewModel>(this);
				}
			}
			else
			{
				// The request is deferred until OnOpened replays it; a later deferral replaces an
				// earlier one.
				actionAfterOpen = () => DoChangeDialog();
			}
		}

		private void DoCloseDialog()
		{
			if (dialog != null)
			{
				dialog.Close();
				dialog = null;
			}
		}

		private void DoChangeDialog()
		{
			DoCloseDialog();
			// The show task is not awaited, so this returns while the new child is still open.
			_ = DoShowDialogAsync();
		}

		private void PopupChanged(InputType? val)
		{
			if (val != null)
			{
				// The same non-null type twice in a row leaves the current child in place.
				if (actionType != val)
				{
					actionType = val;
					DoChangeDialog();
				}
			}
			else
			{
				// Clearing the type means the next non-null type, even the previous one, opens a
				// fresh child.
				actionType = null;
				DoCloseDialog();
			}
		}

		private void SetTextSizes()
		{
			// Logical width is physical pixels divided by scaling, e.g. 1920 / 1.5 = 1280, which
			// is not below 1280 and so selects 24.
			var screenResolution = this.Screens.Primary.Bounds.Width / this.Screens.Primary.Scaling;
			if (screenResolution < 1280)
			{
				FontSizeForPosition = 18;
			}
			else
			{
				FontSizeForPosition = 24;
			}
		}

		public sealed override void Render(Avalonia.Media.DrawingContext context)
		{
			base.Render(context);
			// Runs after the base render, so every completed render pass of this window adds a
			// stamp.
			RenderingMeasureExtension.AddStamp();
		}
	}
}
