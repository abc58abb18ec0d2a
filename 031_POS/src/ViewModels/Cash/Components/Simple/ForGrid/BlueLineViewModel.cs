/*
 * Grid view model for a blue line control, adding no state beyond ControlViewModelBase.
 */
using FrontLightning.Common.Enums;
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;
using Splat;
using System;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid
{
  public class BlueLineViewModel : ControlViewModelBase, IBlueLineViewModel
  {
    public BlueLineViewModel(IBlueLineControlInfo info) : base(info)
    {
    }

    /// <summary>
    /// Matches only blue line infos, then defers to the base comparison.
    /// </summary>
    public override bool Equals(IControlInfo? other)
    {
      return other is IBlueLineControlInfo && base.Equals(other);
    }
  }
}
