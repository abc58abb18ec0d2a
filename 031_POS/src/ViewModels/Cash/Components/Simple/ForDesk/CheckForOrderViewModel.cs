/*
 * Shows one order check: its number, title, selection flag, a list of position view models and an
 * optional car photo decoded from Base64. ManualUpdate runs from the constructor and afterwards.
 * It rebuilds all of that from an ICheckForOrderInfo, or hides the view when given null, and
 * always renews Updated. Action sends the fixed command together with the check number to the
 * agent.
 */
using Avalonia.Media.Imaging;

using FrontLightning.Common.Enums;
using FrontLightning.Common.Logging;

using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;

using ReactiveUI;

using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Windows.Input;

namespace POS.ViewModels.Cash.Components.Simple.ForDesk
{
	public class CheckForOrderViewModel : ReactiveObject, ICheckForOrderViewModel
	{
		private readonly ICheckPositionFactory checkPositionFactory;
		private readonly IAgentModel agent;
		private ICheckPositionViewModel[] positions = new ICheckPositionViewModel[0];
		private Bitmap carPhoto;
		private DateTime updated = DateTime.Now;
		private bool isShowCarPhoto = true;
		private bool isSelect;
		private bool isVisible = true;
		private string title = string.Empty;
		private string number = string.Empty;

		public CheckForOrderViewModel(ICheckForOrderInfo info, IAgentModel agent, ICheckPositionFactory checkPositionFactory)
		{
			ActionType = InputType.Click;
			// Command is the enum name, so for Number "42" Action sends the id "Click 42".
			Command = InputType.Click.ToString();
			this.agent = agent;
			this.checkPositionFactory = checkPositionFactory;
			ManualUpdate(info);
		}

		public string Command { get; set; }
		public InputType ActionType { get; set; }

		public ICheckPositionViewModel[] Positions
		{
			get { return positions; }
			set { this.RaiseAndSetIfChanged(ref positions, value); }
		}

		public Bitmap CarPhoto
		{
			get { return carPhoto; }
			set { this.RaiseAndSetIfChanged(ref carPhoto, value); }
		}

		public DateTime Updated
		{
			get { return updated; }
			set { this.RaiseAndSetIfChanged(ref updated, value); }
		}

		public bool IsShowCarPhoto
		{
			get { return isShowCarPhoto; }
			set { this.RaiseAndSetIfChanged(ref isShowCarPhoto, value); }
		}

		public bool IsSelect
		{
			get { return isSelect; }
			set { this.RaiseAndSetIfChanged(ref isSelect, value); }
		}

		public bool IsVisible
		{
			get { return isVisible; }
			set { this.RaiseAndSetIfChanged(ref isVisible, value); }
		}

		public string Title
		{
			get { return title; }
			set { this.RaiseAndSetIfChanged(ref title, value); }
		}

		public string Number
		{
			get { return number; }
			set { this.RaiseAndSetIfChanged(ref number, value); }
		}

		public void ManualUpdate(ICheckForOrderInfo info)
		{
			var c = info;
			if (c != null)
			{
				Number = c.Number;
				Title = c.Title;
				IsSelect = c.IsSelect;
				IsShowCarPhoto = c.IsShowCarPhoto;
				var posViewModels = new List<ICheckPositionViewModel>();
				// Positions are recreated through the factory on every update rather than reused.
				// A null source array yields an empty Positions array.
				SetPositions(c.Positions, ref posViewModels);

				Positions = posViewModels.ToArray();

				// The flag copied from info can only be turned off here. An empty photo string or
				// a failed Base64 or bitmap decode hides the photo.
				if (!string.IsNullOrEmpty(c.CarPhoto))
				{
					try
					{
						using (var stream = new MemoryStream(Convert.FromBase64String(c.CarPhoto)))
						{
							CarPhoto = new Bitmap(stream);
						}
					}
					catch (Exception)
					{
						// A failed decode also drops any bitmap from an earlier update.
						IsShowCarPhoto = false;
						CarPhoto = null;
					}
				}
				else
				{
					// CarPhoto itself is left as it was; only the flag hides it.
					IsShowCarPhoto = false;
				}

				IsVisible = true;
			}
			else
			{
				// Null info hides the check but leaves the last shown data in place.
				IsVisible = false;
			}
			Updated = DateTime.Now;
		}

		public void Action()
		{
			IInputInfo info = new InputInfo();
			info.Id = $"{Command} {Number}";
			info.Type = ActionType;
			agent.SendAction(info);
		}

		private void SetPositions(ICheckPositionInfo[] positions, ref List<ICheckPositionViewModel> positionViewModels)
		{
			if (positions != null)
			{
				foreach (var c in positions)
				{
					var checkPostViewModel = checkPositionFactory.Create(c);
					positionViewModels.Add(checkPostViewModel);
				}
			}
		}
	}
}
