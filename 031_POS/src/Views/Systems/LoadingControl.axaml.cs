/*
 * Shows a loading overlay until the cash window's view model reports that it has started, then
 * hides both this control and its plc child.
 */
using System;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using POS.ViewModels.Interfaces;
using POS.Views.Controls;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace POS.Views.Systems
{
	public partial class LoadingControl : ReactiveUserControl<ICashWindowViewModel>
	{
		public LoadingControl()
		{
			this.InitializeComponent();

			this.WhenActivated(disposable =>
			{
				this.WhenAnyValue(x => x.ViewModel.IsStarted)
					.ObserveOn(RxApp.MainThreadScheduler)
					.Subscribe(c =>
					{
						// Both follow the inverse of IsStarted, so they appear again if it returns
						// to false.
						this.IsVisible = !c;
						this.plc.IsVisible = !c;
					})
					.DisposeWith(disposable);
			});
		}

		public sealed override void Render(Avalonia.Media.DrawingContext context)
		{
			base.Render(context);
		}
	}
}
