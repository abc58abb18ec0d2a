/*
 * Backs a title-and-input keyboard panel with two top-bar buttons, Telef and Email, built from the
 * first two entries of the control info's button list. Update copies the title and input text from
 * the window. It creates the buttons through the factory on first use and updates them in place
 * afterwards.
 */
using FrontLightning.Common.Enums;

using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;

using ReactiveUI;
using System;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid
{
	public class TitleAndInputForKeyboardViewModel : Base.ControlViewModelBase, ITitleAndInputForKeyboardViewModel
	{
		private readonly IButtonTopFactory ButtonFactory;

		public TitleAndInputForKeyboardViewModel(IButtonTopFactory buttonFactory, ITitleAndInputForKeyboardControlInfo info, IWindowInfo window)
			: base(info)
		{
			// Assigned before Update runs, because Update builds the buttons through this factory.
			ButtonFactory = buttonFactory;
			Update(info, window);
		}

		public int Updated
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
			get { return nput; }
			set { this.RaiseAndSetIfChanged(ref nput, value); }
		}

		public IButtonTopViewModel Telef
		{
			get { return telef; }
			set { this.RaiseAndSetIfChanged(ref telef, value); }
		}

		public IButtonTopViewModel Email
		{
			get { return email; }
			set { this.RaiseAndSetIfChanged(ref email, value); }
		}

		/// <summary>
		/// Holds only the millisecond part of the clock, 0 to 999, not a full timestamp. A change
		/// is raised only when that number differs from the last one.
		/// </summary>
		public int update = DateTime.Now.Millisecond;
		public IButtonTopViewModel telef;
		public IButtonTopViewModel email;
		private string title = string.Empty;
		private string nput = string.Empty;

		public override bool Equals(IControlInfo other)
		{
			return other is ITitleAndInputForKeyboardControlInfo && base.Equals(other);
		}

		public override void Update(IControlInfo info, IWindowInfo window)
		{
			base.Update(info, window);
			if (info is ITitleAndInputForKeyboardControlInfo controlInfo && window != null)
			{
				Title = window.Title;
				Input = window.InputText;
				// Fewer than two entries leave both buttons untouched; entries past the second are
				// ignored.
				if (controlInfo.BtnsInfo != null && controlInfo.BtnsInfo.Length > 1)
				{
					if (Telef == null)
					{
						Telef = ButtonFactory.Create(controlInfo.BtnsInfo[0], window);
					}
					else
					{
						Telef.ManualUpdate(controlInfo.BtnsInfo[0]);
					}
					// Buttons take their action type from the window, so both are switched to
					// InputParameter after each create or update.
					if (Telef != null && Telef.ActionType != InputType.InputParameter)
					{
						Telef.ActionType = InputType.InputParameter;
					}

					if (Email == null)
					{
						Email = ButtonFactory.Create(controlInfo.BtnsInfo[1], window);
					}
					else
					{
						Email.ManualUpdate(controlInfo.BtnsInfo[1]);
					}
					if (Email != null && Email.ActionType != InputType.InputParameter)
					{
						Email.ActionType = InputType.InputParameter;
					}
				}
				// Renewed only when the info has this control type and a window is given.
				Updated = DateTime.Now.Millisecond;
			}
		}
	}
}
