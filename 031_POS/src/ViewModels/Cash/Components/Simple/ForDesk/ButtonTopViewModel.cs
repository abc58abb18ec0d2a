/*
 * Backs a top-bar button whose text, command, background, foreground and visibility come from an
 * IButtonTopControlInfo. ClickCommand runs Action, which sends the command with ActionType to the
 * agent. ManualUpdate refills from new info and always renews Updated. ActionType starts as the
 * window's and stays settable, so an owner can replace it after creation.
 */
using FrontLightning.Common.Enums;

using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;

using ReactiveUI;

using System;
using System.Reactive;

namespace POS.ViewModels.Cash.Components.Simple.ForDesk
{
	public class ButtonTopViewModel : ReactiveObject, IButtonTopViewModel
	{
		private bool isVisible = true;
		private DateTime updated = DateTime.Now;
		private string text = string.Empty;
		private string command = string.Empty;
		private string background = string.Empty;
		private string foreground = string.Empty;
		/// <summary>
		/// Fill does not touch the pressed colours; they change only through their setters.
		/// </summary>
		private string pressedForeground = string.Empty;
		private string pressedBackground = string.Empty;
		private readonly IAgentModel currentAgent;

		public ButtonTopViewModel(IAgentModel agent, IButtonTopControlInfo info, IWindowInfo window)
		{
			currentAgent = agent;
			ClickCommand = ReactiveCommand.Create(Action);
			ActionType = window.ActionType;
			Fill(info);
		}

		public bool IsVisible
		{
			get { return isVisible; }
			set
			{
				this.RaiseAndSetIfChanged(ref isVisible, value);
			}
		}

		public DateTime Updated
		{
			get { return updated; }
			set
			{
				this.RaiseAndSetIfChanged(ref updated, value);
			}
		}

		public ReactiveCommand<Unit, Unit> ClickCommand { get; }
		public ViewModelActivator Activator { get; }

		public InputType ActionType { get; set; }

		public string Text
		{
			get { return text; }
			set
			{
				this.RaiseAndSetIfChanged(ref text, value);
			}
		}

		public string Command
		{
			get { return command; }
			set
			{
				this.RaiseAndSetIfChanged(ref command, value);
			}
		}

		public string Background
		{
			get { return background; }
			set { this.RaiseAndSetIfChanged(ref background, value); }
		}

		public string Foreground
		{
			get { return foreground; }
			set { this.RaiseAndSetIfChanged(ref foreground, value); }
		}

		public string PressedForeground
		{
			get { return pressedForeground; }
			set { this.RaiseAndSetIfChanged(ref pressedForeground, value); }
		}

		public string PressedBackground
		{
			get { return pressedBackground; }
			set { this.RaiseAndSetIfChanged(ref pressedBackground, value); }
		}

		private void Fill(IButtonTopControlInfo info)
		{
			Text = info.Text;
			Command = info.Command;
			Background = info.Background;
			Foreground = info.Foreground;
			// Visibility is restored from info, so a button hidden by ClearContent shows again if
			// the next info marks it visible.
			IsVisible = info.IsVisible;
		}

		public void Action()
		{
			// There is no enabled check here: every click sends the input, with Command as its id.
			IInputInfo info = new InputInfo();
			info.Id = Command;
			info.Type = ActionType;
			currentAgent.SendAction(info);
		}

		public void ManualUpdate(IButtonTopControlInfo info)
		{
			Fill(info);
			// The stamp is renewed unconditionally, so each call replaces it even when no field
			// differed.
			Updated = DateTime.Now;
		}

		public void ClearContent()
		{
			IsVisible = false;
		}
	}
}
