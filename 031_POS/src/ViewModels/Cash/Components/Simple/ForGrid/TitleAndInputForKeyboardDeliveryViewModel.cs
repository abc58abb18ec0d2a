/*
 * Backs a title-and-input panel for delivery keyboard entry, taking its title and typed text from
 * the window rather than from the control info. The constructor calls Update, and every Update
 * renews Updated.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid
{
	public class TitleAndInputForKeyboardDeliveryViewModel : Base.ControlViewModelBase, ITitleAndInputForKeyboardDeliveryViewModel
	{
		public TitleAndInputForKeyboardDeliveryViewModel(ITitleAndInputForKeyboardDeliveryControlInfo info, IWindowInfo window)
			: base(info)
		{
			Update(info, window);
		}

		public DateTime Updated
		{
			get { return update; }
			set { this.RaiseAndSetIfChanged(ref update, value); }
		}

		public string Title
		{
			get { return title; }
			set { this.RaiseAndSetIfChanged(ref title, value); }
		}

		public string Input
		{
			get { return input; }
			set { this.RaiseAndSetIfChanged(ref input, value); }
		}

		public DateTime update = DateTime.Now;
		private string title = string.Empty;
		private string input = string.Empty;

		public override bool Equals(IControlInfo other)
		{
			// Matches only infos of the same control type, then defers to the base comparison.
			return other is ITitleAndInputForKeyboardDeliveryControlInfo && base.Equals(other);
		}

		public override void Update(IControlInfo info, IWindowInfo window)
		{
			base.Update(info, window);
			// With no window the texts keep their old values, but Updated is still renewed below.
			if (window != null)
			{
				Title = window.Title;
				Input = window.InputText;
			}
			Updated = DateTime.Now;
		}
	}
}
