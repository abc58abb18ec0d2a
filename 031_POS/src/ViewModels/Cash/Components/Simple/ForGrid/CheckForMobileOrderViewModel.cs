/*
 * Grid panel that shows the check of a mobile order from the window's MobileOrdersInfo. Both the
 * constructor and the public Update feed the window into the private Update. That method copies
 * the check number, rebuilds Positions as a new array of view models made by checkPositionFactory,
 * sets IsVisible and stamps Updated.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid
{
  public class CheckForMobileOrderViewModel : ControlViewModelBase, ICheckForMobileOrderViewModel
  {
    readonly ICheckPositionFactory checkPositionFactory;
    public DateTime update = DateTime.Now;
    public DateTime Updated
    {
      get => update;
      set
      {
        this.RaiseAndSetIfChanged(ref update, value);
      }
    }

    private ICheckPositionViewModel[] positions;
    public ICheckPositionViewModel[] Positions
    {
      get => positions;
      set
      {
        this.RaiseAndSetIfChanged(ref positions, value);
      }
    }

    private string number;
    public string Number
    {
      get => number;
      set
      {
        this.RaiseAndSetIfChanged(ref number, value);
      }
    }

    public CheckForMobileOrderViewModel(ICheckForMobileOrderControlInfo info, IWindowInfo window, 
      ICheckPositionFactory checkPositionFactory) : base(info)
    {
      // Must be assigned before Update(window) below, which creates position view models through
      // this factory.
      this.checkPositionFactory = checkPositionFactory;

      Update(window);
    }

    public override void Update(IControlInfo info, IWindowInfo? window)
    {
      base.Update(info, window);

      // Without a window only the base state is refreshed. Number, positions and visibility keep
      // their previous values.
      if (window != null)
      {
        Update(window);
      }
    }

    private void Update(IWindowInfo window)
    {
      // Binds the info to a local and tests it for null. A window without mobile order info hides
      // the panel.
      if (window.MobileOrdersInfo is var mobileOrdersInfo && mobileOrdersInfo != null)
      {
        if (mobileOrdersInfo.Check is not null)
        {
          Number = mobileOrdersInfo.Check.Number;
          // A fresh list each time, so positions from an earlier check never carry over. A check
          // with null positions yields an empty array.
          List<ICheckPositionViewModel> positionViewModels = new List<ICheckPositionViewModel>();
          SetPositions(mobileOrdersInfo.Check.Positions, ref positionViewModels);
          Positions = positionViewModels.ToArray();
        }
        else
        {
          // Number and positions are cleared; the panel still shows.
          Number = null!;
          Positions = Array.Empty<ICheckPositionViewModel>();
        }

        IsVisible = true;
      }
      else
      {
        IsVisible = false;
      }

      // Stamped on every call, visible or not.
      Updated = DateTime.Now;
    }

    /// <summary>
    /// Appends one view model per position, in order. Null positions add nothing.
    /// </summary>
    private void SetPositions(ICheckPositionInfo[]? positions, ref List<ICheckPositionViewModel> positionViewModels)
    {
      if (positions != null)
      {
        foreach (var position in positions)
        {
          var positionViewModel = checkPositionFactory.Create(position);
          positionViewModels.Add(positionViewModel);
        }
      }
    }

    public override bool Equals(IControlInfo? other)
    {
      // Type check first, then the base comparison.
      return other is ICheckForMobileOrderControlInfo && base.Equals(other);
    }
  }
}
