/*
 * Holds the bindable state of a popup: its size, grid rows and columns, input action type,
 * visibility and an optional nested popup. ManualUpdate is the one entry point. It copies a modal
 * description into these properties, keeps one main buttons child per distinct rows and columns
 * pair, and recurses into a nested popup created through the popup factory. Every property raises
 * change notifications through ReactiveUI, and Updated is stamped at the end of each update made
 * while the window is not waiting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FrontLightning.Common.Enums;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.ViewModels.Cash.Popups
{
	public class PopupWindowViewModel : ReactiveObject, IPopupWindowViewModel
	{
		/// <summary>
		/// Fallback sizes, used at start and whenever the modal leaves Width or Height null.
		/// </summary>
		private const double _width = 0.5;
		private const double _height = 0.5;

		#region Fields
		private readonly IMainBtnsFactory mainBtnsFactory;
		private readonly IPopupFactory popupFactory;

		/// <summary>
		/// Starts true, so the popup reports preloading until the first update made while the
		/// window is not waiting.
		/// </summary>
		private bool isPreLoading = true;

		public bool IsPreLoading
		{
			get => isPreLoading;
			set => this.RaiseAndSetIfChanged(ref isPreLoading, value);
		}

		private List<IMainBtnsViewModel> btnsViewModels = new List<IMainBtnsViewModel>();

		public List<IMainBtnsViewModel> BtnsViewModels
		{
			get => btnsViewModels;
			set => this.RaiseAndSetIfChanged(ref btnsViewModels, value);
		}

		private InputType? actionType;

		public InputType? ActionType
		{
			get => actionType;
			set => this.RaiseAndSetIfChanged(ref actionType, value);
		}

		private string rows = string.Empty;

		public string Rows
		{
			get => rows;
			set => this.RaiseAndSetIfChanged(ref rows, value);
		}

		private string columns = string.Empty;

		public string Columns
		{
			get => columns;
			set => this.RaiseAndSetIfChanged(ref columns, value);
		}

		private double width = _width;

		public double Width
		{
			get => width;
			set => this.RaiseAndSetIfChanged(ref width, value);
		}

		private double height = _height;

		public double Height
		{
			get => height;
			set => this.RaiseAndSetIfChanged(ref height, value);
		}
		
		private DateTime updated;

		public DateTime Updated
		{
			get => updated;
			set => this.RaiseAndSetIfChanged(ref updated, value);
		}

		private bool isVisible;

		public bool IsVisible
		{
			get => isVisible;
			set => this.RaiseAndSetIfChanged(ref isVisible, value);
		}

		/// <summary>
		/// A null backing value would read as true, but the field starts false and the setter only
		/// ever stores non-null values.
		/// </summary>
		private bool? isPosTopmost = false;

		public bool IsPosTopmost
		{
			get => isPosTopmost.GetValueOrDefault(true);
			set => this.RaiseAndSetIfChanged(ref isPosTopmost, value);
		}

		private IPopupWindowViewModel? modal;

		public IPopupWindowViewModel? Modal
		{
			get => modal;
			set => this.RaiseAndSetIfChanged(ref modal, value);
		}
		#endregion

		public PopupWindowViewModel(IMainBtnsFactory mainBtnsFactory, IPopupFactory popupFactory)
		{
			this.mainBtnsFactory = mainBtnsFactory;
			this.popupFactory = popupFactory;
		}

		public void ManualUpdate(IModalInfo? modal, IWindowInfo window)
		{
			// While the window waits, nothing else changes, including visibility, children and
			// Updated.
			if (window.IsWaiting)
			{
				IsPreLoading = true;
				return;
			}

			IsPreLoading = false;
			IsPosTopmost = window.IsPosTopmost;
			if (modal != null)
			{
				Rows = modal.Rows;
				Columns = modal.Columns;
				ActionType = modal.ActionType;
				Width = modal.Width ?? _width;
				Height = modal.Height ?? _height;

				// Children are keyed by the rows and columns pair. For example, a first update
				// with Rows "2" and Columns "3" creates one child, a repeat with the same pair
				// only refreshes it, and a later pair of "1" and "3" refreshes the existing child
				// and then adds a second.
				if (modal.Rows != string.Empty && modal.Columns != string.Empty)
				{
					var exitsChild = btnsViewModels.Where(c => c.Rows == modal.Rows && c.Columns == modal.Columns).FirstOrDefault();
					if (exitsChild is null)
					{
						foreach (var add in BtnsViewModels)
						{
							add.ManualUpdate(modal, window);
						}
						// The list is changed in place, so no change notification is raised for
						// BtnsViewModels here; the new child is updated before it is added.
						var child = mainBtnsFactory.Create();
						child.ManualUpdate(modal, window);
						BtnsViewModels.Add(child);
					}
					else
					{
						foreach (var add in btnsViewModels)
						{
							add.ManualUpdate(modal, window);
						}
					}

					// The popup is visible only if at least one child reports itself visible after
					// its update.
					IsVisible = BtnsViewModels.Where(c => c.IsVisible).Any();
				}
				else if (modal.ActionType == InputType.FreeSum)
				{
					IsVisible = true;
				}
				else
				{
					IsVisible = false;
				}

				if (modal.Modal != null)
				{
					// The nested popup is created once and reused for later updates as long as a
					// nested modal stays present.
					Modal ??= popupFactory.Create();
					Modal.ManualUpdate(modal.Modal, window);
				}
				else if (Modal != null)
				{
					// The nested popup receives a null modal before it is dropped; for this class
					// that hides it and releases any popup nested under it.
					Modal.ManualUpdate(null, window);
					Modal = null;
				}
			}
			else
			{
				if (Modal != null)
				{
					Modal.ManualUpdate(null, window);
					Modal = null;
				}
				IsVisible = false;
			}

			// A hidden popup drops its action type and all button children, so the next visible
			// update rebuilds its children from scratch.
			if (!isVisible)
			{
				ActionType = null;
				BtnsViewModels = new List<IMainBtnsViewModel>();
			}

			// Updated changes on every update that gets past the waiting check, even when no other
			// value changed.
			Updated = DateTime.Now;
		}
	}
}
