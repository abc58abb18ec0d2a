/*
 * Routes text entered in the HidBox text box to a ZoneCViewModel. The box takes focus when it is
 * initialized and takes it back whenever it loses it. Pressing Enter hands the box's text to the
 * view model as Command, runs Action, and then empties the box.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using POS.Models.Extensions;
using POS.ViewModels.Cash.Zones;

namespace POS.Views.Controls.Cash;

public partial class ZoneC : UserControl
{
  public ZoneC()
  {
    InitializeComponent();
  }

  [SuppressMessage("ReSharper", "HeapView.ClosureAllocation", Justification = "Silly event signature")]
  private void HidBox_OnInitialized(object? sender, EventArgs e)
  {
    HidBox?.Focus();
  }

  [SuppressMessage("ReSharper", "HeapView.ClosureAllocation", Justification = "KeyDown handler signature")]
  private void HidBox_OnKeyDown(object? sender, KeyEventArgs e)
  {
    if (e.Key == Key.Enter)
    {
      // Command is set before Action is called. If the DataContext is not a ZoneCViewModel, the
      // text is discarded and no action runs.
      if (DataContext is ZoneCViewModel viewModel)
      {
        viewModel.Command = HidBox.Text;
        viewModel.Action();
      }
      // The box is emptied in both cases, so each Enter starts a new entry.
      HidBox.Text = string.Empty;
    }
  }

  [SuppressMessage("ReSharper", "HeapView.ClosureAllocation", Justification = "Silly LostFocus signature")]
  private void HidBox_OnLostFocus(object? sender, RoutedEventArgs e)
  {
    // Pulls focus straight back to the box and marks the lost-focus event handled.
    HidBox?.Focus();
    e.Handled = true;
  }

  [SuppressMessage("ReSharper", "HeapView.BoxingAllocation", Justification = "Silly Methods Signature")]
  public sealed override void Render(DrawingContext context)
  {
    base.Render(context);
    RenderingMeasureExtension.AddStamp();
  }
}
