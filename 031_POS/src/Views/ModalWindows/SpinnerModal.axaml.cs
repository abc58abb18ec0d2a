/*
 * Declares a ReactiveUI window typed to IViewModel whose content comes entirely from its XAML; the
 * code only loads that markup and draws through the base renderer.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces.Base;
using POS.Views.Controls;
using ReactiveUI;

namespace POS.Views.ModalWindows
{
	public partial class SpinnerModal : ReactiveWindow<IViewModel>
	{
		public SpinnerModal()
		{
			this.InitializeComponent();
		}

		public sealed override void Render(Avalonia.Media.DrawingContext context)
		{
			base.Render(context);
		}
	}
}
