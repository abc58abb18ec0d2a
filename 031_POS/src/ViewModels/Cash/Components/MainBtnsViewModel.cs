/*
 * Keeps a grid panel of main buttons in step with a window's control list. Each ManualUpdate
 * overload forwards to Fill. Fill locks the panel to the layout from its first accepted call and
 * reuses view models that match incoming controls. It creates the rest through ControlFactory,
 * clears leftovers, and sets IsVisible from whether any control ends up visible.
 */
using DynamicData;
using FrontLightning.Common.Enums;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;

namespace POS.ViewModels.Cash.Components
{
  public class MainBtnsViewModel : ReactiveObject, IMainBtnsViewModel
  {
    public IControlFactory ControlFactory { get; private set; }
    
    /// <summary>
    /// Fill only ever appends to this list. Controls absent from a later update stay in it with
    /// their content cleared.
    /// </summary>
    private List<IControlViewModel>? controlInfos;
    public List<IControlViewModel>? ControlInfos
    {
      get => controlInfos;
      set
      {
        this.RaiseAndSetIfChanged(ref controlInfos, value);
      }
    }

    /// <summary>
    /// Empty until the first accepted Fill with a layout. Once set, Fill refuses any call whose
    /// rows or columns differ.
    /// </summary>
    private string rows = string.Empty;
    public string Rows
    {
      get => rows;
      set
      {
        this.RaiseAndSetIfChanged(ref rows, value);
      }
    }

    private string columns = string.Empty;
    public string Columns
    {
      get => columns;
      set
      {
        this.RaiseAndSetIfChanged(ref columns, value);
      }
    }

    private bool isVisible;
    public bool IsVisible
    {
      get => isVisible;
      set
      {
        this.RaiseAndSetIfChanged(ref isVisible, value);
      }
    }

    public MainBtnsViewModel(IControlFactory controlFactory)
    {
      ControlFactory = controlFactory;
    }

    private void Fill(IControlInfo[]? controls, string rows, string columns, InputType actionType,
      IWindowInfo? mainWindow)
    {
      if (controls != null)
      {
        // Accepts either the layout already held, or any layout while both are still empty.
        // Example: with "3"/"4" held, a call with "2"/"4" fails both tests, so it only hides the
        // panel and leaves ControlInfos untouched.
        if ((Rows == rows && Columns == columns) || (Rows == string.Empty && Columns == string.Empty))
        {
          bool isVisibleIntoMainBtnsPanel = false;

          Rows = rows;
          Columns = columns;

          // Assigns the field directly, so no change notification is raised for the new list.
          if (controlInfos == null)
          {
            controlInfos = new List<IControlViewModel>();
          }

          // Working copy of existing view models still waiting for a match. Each match is removed,
          // so one view model cannot absorb two incoming controls.
          List<IControlViewModel> notConfirmed = new List<IControlViewModel>();
          notConfirmed.AddRange(ControlInfos);

          foreach (var control in controls)
          {
            bool confirmed = false;

            foreach (var controlInfo in notConfirmed)
            {
              // Null entries in the list compare as unmatched.
              confirmed = controlInfo?.Equals(control) ?? false;
              if (confirmed)
              {
                controlInfo!.Update(control, mainWindow);

                if (controlInfo is IActionViewModel actionControlInfo)
                {
                  if (actionControlInfo.ActionType != actionType)
                  {
                    actionControlInfo.ActionType = actionType;
                  }
                }

                // Removing from the list being iterated works only because every path after this
                // line leaves the inner loop at once. Continuing the enumeration would throw.
                notConfirmed.Remove(controlInfo);
                // The flag only ever moves from false to true, and both branches stop scanning for
                // this control.
                if (isVisibleIntoMainBtnsPanel || !controlInfo.IsVisible)
                {
                  break;
                }
#pragma warning disable S2583
                isVisibleIntoMainBtnsPanel = true;
#pragma warning restore S2583
                break;
              }
            }

            if (!confirmed)
            {
              IControlViewModel newController = ControlFactory.Create(control, mainWindow);
              if (newController is IActionViewModel actionControlInfo)
              {
                if (actionControlInfo.ActionType != actionType)
                {
                  actionControlInfo.ActionType = actionType;
                }
              }

              ControlInfos!.Add(newController);
              if (!isVisibleIntoMainBtnsPanel && newController.IsVisible)
              {
                isVisibleIntoMainBtnsPanel = true;
              }
            }
          }

          // Leftovers had no matching incoming control. They are cleared but kept, and a leftover
          // that still reports IsVisible after clearing keeps the panel shown.
          foreach (var ctrl in notConfirmed)
          {
            ctrl.ClearContent();

            if (!isVisibleIntoMainBtnsPanel && ctrl.IsVisible)
            {
              isVisibleIntoMainBtnsPanel = true;
            }
          }

          IsVisible = isVisibleIntoMainBtnsPanel;
        }
        else
        {
          IsVisible = false;
        }
      }
      else
      {
        IsVisible = false;
      }
    }

    public void ManualUpdate(IWindowInfoBase popupWindowInfo, IWindowInfo mainWindowInfo)
    {
      // Takes controls, layout and action type from the popup, but passes the main window to each
      // control update.
      Fill(popupWindowInfo.MainControls, popupWindowInfo.Rows, popupWindowInfo.Columns, popupWindowInfo.ActionType, mainWindowInfo);
    }

    public void ManualUpdate(IWindowInfo mainWindowInfo)
    {
      Fill(mainWindowInfo.MainControls, mainWindowInfo.Rows, mainWindowInfo.Columns, mainWindowInfo.ActionType, mainWindowInfo);
    }

    public void ManualUpdate(IControlInfo[]? controls, string rows, string colums, InputType actionType, IWindowInfo? mainWindow)
    {
      Fill(controls, rows, colums, actionType, mainWindow);
    }
  }
}
