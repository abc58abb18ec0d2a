/*
 * Holds the received amount and change from the window's payment, copied only in the constructor.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid
{
	public class WaitInfoViewModel : Base.ControlViewModelBase, IWaitInfoViewModel
	{
		public WaitInfoViewModel(IWaitControlInfo info, IWindowInfo window)
			: base(info)
		{
			// A null Payment makes both values null, replacing the empty-string defaults.
			Received = window.Payment?.Received;
			Change = window.Payment?.Change;
		}

		public string Received
		{
			get { return received; }
			set
			{
				this.RaiseAndSetIfChanged(ref received, value);
			}
		}

		public string Change
		{
			get { return change; }
			set
			{
				this.RaiseAndSetIfChanged(ref change, value);
			}
		}

		private string received = string.Empty;
		private string change = string.Empty;
	}
}
