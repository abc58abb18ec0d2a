/*
 * Grid button that hands its command, action type, action and context to a content view model.
 * IButtonContentFactory builds that content from the control info and window.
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
  public class ButtonViewModel : ControlViewModelBase, IButtonViewModel
  {
    private readonly IButtonContentFactory btnContentFactory;
    private IButtonContentViewModel contentViewModel;
    public IButtonContentViewModel ContentViewModel
    {
      get
      {
        return contentViewModel;
      }
      set
      {
        this.RaiseAndSetIfChanged(ref contentViewModel, value);
      }
    }

    public string Command
    {
      get => ContentViewModel.Command;
      set
      {
        ContentViewModel.Command = value;
      }
    }

    public InputType ActionType
    {
      get => ContentViewModel.ActionType;
      set
      {
        ContentViewModel.ActionType = value;
      }
    }

    /// <summary>
    /// Content must exist before Command, ActionType, Action, GetContext or ClearContent are used,
    /// since they all dereference it.
    /// </summary>
    public ButtonViewModel(IButtonContentFactory btnContentFactory, IButtonControlInfo info, IWindowInfo window) : base(info)
    {
      this.btnContentFactory = btnContentFactory;

      contentViewModel = this.btnContentFactory.Create(info, window);
    }

    public override void Update(IControlInfo info, IWindowInfo? window)
    {
      base.Update(info, window);

      // Content is refreshed only when the info is a button info and a window is given. Otherwise
      // only the base state changes.
      if (info is IButtonControlInfo control && window != null)
      {
        ContentViewModel.ManualUpdate(control, window);
      }
    }

    public override bool Equals(IControlInfo? other)
    {
      // Two controls with the same base data but different commands count as different. Fill then
      // creates a new view model instead of reusing this one.
      return other is IButtonControlInfo info &&
        base.Equals(other) &&
        ContentViewModel.Command == info.Command;
    }

    public void Action()
    {
      ContentViewModel.Action();
    }

    public override IViewModel GetContext()
    {
      return ContentViewModel;
    }

    public override void ClearContent()
    {
      // Clears base state first, then the content view model.
      base.ClearContent();
      ContentViewModel.ClearContent();
    }
  }
}
