/*
 * Manages a set of button panels, one per row and column layout, for a window. ManualUpdate pushes
 * the window to every existing panel and, when none matches the layout, creates and appends a new
 * panel through the factory. It shows itself when any panel is visible and stamps Updated on every
 * call.
 */
using DynamicData;
using FrontLightning.Common.Enums;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;

namespace POS.ViewModels.Cash.Components
{
  public class MainBtnsViewModels : ReactiveObject, IMainBtnsViewModels
  {
    readonly IMainBtnsFactory mainBtnsFactory;

    private bool isVisible = false;
    private DateTime updated;

    public bool IsVisible
    {
      get => isVisible;
      set
      {
        this.RaiseAndSetIfChanged(ref isVisible, value);
      }
    }

    public DateTime Updated
    {
      get => updated;
      set
      {
        this.RaiseAndSetIfChanged(ref updated, value);
      }
    }

    /// <summary>
    /// Only appended to here. Panels for earlier layouts are kept and updated on each call.
    /// </summary>
    private List<IMainBtnsViewModel> btnsViewModels = new List<IMainBtnsViewModel>();
    public List<IMainBtnsViewModel> BtnsViewModels
    {
      get => btnsViewModels;
      set
      {
        this.RaiseAndSetIfChanged(ref btnsViewModels, value);
      }
    }

    public MainBtnsViewModels(IMainBtnsFactory mainBtnsFactory)
    {
      this.mainBtnsFactory = mainBtnsFactory;
    }

    public void ManualUpdate(IWindowInfo window)
    {
      // A window with a blank row or column count hides the whole set without touching any panel,
      // though Updated is still stamped below.
      if (window.Rows != string.Empty && window.Columns != string.Empty)
      {
        bool created = false;
        bool isVisibleIntoBtnsPanel = false;
        foreach (var btnsVm in BtnsViewModels)
        {
          // Every panel is updated, including those for other layouts. A MainBtnsViewModel locked
          // to a different layout hides itself on this call.
          btnsVm.ManualUpdate(window);

          if (!created)
          {
            // Compares after the update, so a panel that just adopted this layout on its first
            // fill counts as a match and no duplicate is created.
            created = btnsVm.Rows == window.Rows && btnsVm.Columns == window.Columns;
          }

          if (!isVisibleIntoBtnsPanel)
          {
#pragma warning disable S2583
            isVisibleIntoBtnsPanel = btnsVm.IsVisible;
#pragma warning restore S2583
          }
        }

        if (!created)
        {
          var btnsViewModel = this.mainBtnsFactory.Create();
          btnsViewModel.ManualUpdate(window);

          BtnsViewModels.Add(btnsViewModel);

          if (!isVisibleIntoBtnsPanel && btnsViewModel.IsVisible) isVisibleIntoBtnsPanel = btnsViewModel.IsVisible;
        }

        IsVisible = isVisibleIntoBtnsPanel;
      }
      else
      {
        IsVisible = false;
      }

      Updated = DateTime.Now;
    }
  }
}
