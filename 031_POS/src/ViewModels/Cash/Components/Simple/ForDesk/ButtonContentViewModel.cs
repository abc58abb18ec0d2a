/*
 * Backs a desk-layout button: up to three text lines, an optional extra caption, enabled and
 * visible flags, and a normal and a pressed image style, all taken from an IButtonCoreControlInfo
 * and the window's per-command extra texts. The constructor and ManualUpdate share Fill and
 * FillImages, which compare incoming data with current state before overwriting it and report
 * whether anything differed. ManualUpdate renews Update only when one of them did. A click goes
 * through ClickCommand to Action, which sends the button's Command to the agent.
 */
using FrontLightning.Common.Enums;
using FrontLightning.Common.Logging;

using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;

using ReactiveUI;
using System;
using System.Reactive;

namespace POS.ViewModels.Cash.Components.Simple.ForDesk
{
	public class ButtonContentViewModel : ReactiveObject, IButtonContentViewModel
	{
		/// <summary>
		/// Refresh stamp; ManualUpdate replaces it only when Fill or FillImages reports a
		/// difference.
		/// </summary>
		private DateTime update = DateTime.Now;
		private readonly IAgentModel currentAgent;
		private string[] text = new string[] { string.Empty, string.Empty, string.Empty };
		private string addtitionInfo = string.Empty;
		private bool isEnabled = true;
		private string command = string.Empty;
		private bool isVisible = true;
		private readonly IButtonImageFactory imageFactory;
		private bool isVisibleAddtitionInfo;
		private bool isImage;
		private IButtonImageViewModel styleNormal;
		private IButtonImageViewModel stylePressed;
		private bool isStretched;

		public ButtonContentViewModel(IAgentModel agent, IButtonImageFactory p_mageFactory, IButtonCoreControlInfo info, IWindowInfo window)
		{
			currentAgent = agent;
			ClickCommand = ReactiveCommand.Create(Action);
			imageFactory = p_mageFactory;

			ActionType = window.ActionType;
			Fill(info, window);
			FillImages(info);

			IsVisible = info.IsVisible;
		}

		public ReactiveCommand<Unit, Unit> ClickCommand { get; }

		public DateTime Update
		{
			get { return update; }
			set
			{
				this.RaiseAndSetIfChanged(ref update, value);
			}
		}

		public string[] Text
		{
			get { return text; }
			set
			{
				this.RaiseAndSetIfChanged(ref text, value);
			}
		}

		public bool IsVisibleAddtitionInfo
		{
			get { return isVisibleAddtitionInfo; }
			set { this.RaiseAndSetIfChanged(ref isVisibleAddtitionInfo, value); }
		}

		public string AddtitionInfo
		{
			get { return addtitionInfo; }
			set
			{
				// The caption's visibility follows its text: null or empty hides it. The flag is
				// set before the caption's own change is raised.
				IsVisibleAddtitionInfo = !string.IsNullOrEmpty(value);
				this.RaiseAndSetIfChanged(ref addtitionInfo, value);
			}
		}

		public bool IsImage
		{
			get { return isImage; }
			set { this.RaiseAndSetIfChanged(ref isImage, value); }
		}

		public bool IsEnabled
		{
			get { return isEnabled; }
			set
			{
				this.RaiseAndSetIfChanged(ref isEnabled, value);
			}
		}

		public IButtonImageViewModel StyleNormal
		{
			get { return styleNormal; }
			set { this.RaiseAndSetIfChanged(ref styleNormal, value); }
		}

		public IButtonImageViewModel StylePressed
		{
			get { return stylePressed; }
			set { this.RaiseAndSetIfChanged(ref stylePressed, value); }
		}

		public string Command
		{
			get { return command; }
			set
			{
				this.RaiseAndSetIfChanged(ref command, value);
			}
		}

		public bool IsStretched
		{
			get { return isStretched; }
			set { this.RaiseAndSetIfChanged(ref isStretched, value); }
		}

		public InputType ActionType { get; set; }

		public bool IsVisible
		{
			get { return isVisible; }
			set
			{
				this.RaiseAndSetIfChanged(ref isVisible, value);
			}
		}

		private bool Fill(IButtonCoreControlInfo info, IWindowInfo window)
		{
			// This is computed before any assignment below, so each test sees the previous values.
			// IsVisible takes no part in this check.
			bool modif = Command != info.Command ||
				IsImage != info.IsImage ||
				IsStretched != info.IsStretched ||
				IsEnabled != info.IsEnabled;

			IsImage = info.IsImage;
			IsEnabled = info.IsEnabled;

			// Copies at most three lines: after the third, i reaches 3 and the loop stops. A
			// source of five lines keeps the first three, and a source of one leaves slots 1 and 2
			// empty.
			int i = 0;
			string[] strings = new string[] { string.Empty, string.Empty, string.Empty };
			foreach (var s in info.Text)
			{
				strings[i] = s;
				i++;
				if (i > 2)
				{
					break;
				}
			}

			// Lines are compared only when no scalar property differed, because otherwise the
			// result is already true.
			if (!modif)
			{
				modif = strings[0] != Text[0] ||
					strings[1] != Text[1] ||
					strings[2] != Text[2];
			}

			Text = strings;

			Command = info.Command;
			IsStretched = info.IsStretched;

			// The extra caption is looked up by command in the window's map. A null command, a
			// missing map or an absent key all give an empty caption, which hides it.
			var addtional = Command != null &&
				window.InfosForControls.AddtitionalTextForButton != null &&
				window.InfosForControls.AddtitionalTextForButton.ContainsKey(Command) ?
				window.InfosForControls.AddtitionalTextForButton[Command] :
				string.Empty;

			if (!modif)
			{
				modif = AddtitionInfo != addtional;
			}

			AddtitionInfo = addtional;

			return modif;
		}

		private bool FillImages(IButtonCoreControlInfo info)
		{
			// Each style falls into one of three cases. If it is absent here but supplied, the
			// factory creates it. If it is present and supplied, it is updated in place. If it is
			// present but not supplied, it is cleared. The first and last cases always count as a
			// change.
			bool modif = false;

			if (StyleNormal == null)
			{
				if (info.StyleNormal != null)
				{
					modif = true;
					StyleNormal = imageFactory.Create(info.StyleNormal);
				}
			}
			else
			{
				if (info.StyleNormal != null)
				{
					// Once modif is true the colour and path checks are skipped, but ManualUpdate
					// still runs. The checks come before it so they compare against the old
					// values.
					modif = modif ||
				StyleNormal.Color != info.StyleNormal.Color ||
				StyleNormal.TextColor != info.StyleNormal.TextColor ||
				StyleNormal.ImagePath != info.StyleNormal.Image;

					StyleNormal.ManualUpdate(info.StyleNormal);
				}
				else
				{
					modif = true;
					StyleNormal = null;
				}
			}

			if (StylePressed == null)
			{
				if (info.StylePressed != null)
				{
					modif = true;
					StylePressed = imageFactory.Create(info.StylePressed);
				}
			}
			else
			{
				if (info.StylePressed != null)
				{
					modif = modif ||
				   StylePressed.Color != info.StylePressed.Color ||
				   StylePressed.TextColor != info.StylePressed.TextColor ||
				   StylePressed.ImagePath != info.StylePressed.Image;

					StylePressed.ManualUpdate(info.StylePressed);
				}
				else
				{
					modif = true;
					StylePressed = null;
				}
			}
			return modif;
		}

		public void Action()
		{
			// Disabled buttons send nothing. Otherwise the command text becomes the input id and
			// ActionType becomes its type.
			if (IsEnabled)
			{
				IInputInfo info = new InputInfo();
				info.Id = Command;
				info.Type = ActionType;
				currentAgent.SendAction(info);
			}
		}

		public void ManualUpdate(IButtonCoreControlInfo info, IWindowInfo window)
		{
			bool modif = Fill(info, window);
			bool modifImage = FillImages(info);

			// Visibility is applied on every update but never counts as a change for the Update
			// stamp.
			IsVisible = info.IsVisible;

			if (modif || modifImage)
			{
				Update = DateTime.Now;
			}
		}

		public void ClearContent()
		{
			// Hides the button without clearing its text, styles or command.
			IsVisible = false;
		}
	}
}
