/*
 * Keeps a StackPanel's child controls in step with a list of check-position view models.
 * AddChildrenIfNotEnough first grows the panel with factory-made controls.
 * FillChildrenDataContextAndHideUnused then binds each child to the model at the same index and
 * hides the rest.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls;
using POS.ViewModels.Interfaces;

namespace POS.Views.Controls.Cash.CommonControls.ForCheck;

public static class CheckHelper
{
    public static void FillChildrenDataContextAndHideUnused(List<ICheckPositionViewModel> dataContexts, StackPanel stack)
    {
        for (int i = 0; i < stack.Children.Count; i++)
        {
            if (i < dataContexts.Count)
            {
                stack.Children[i].DataContext = dataContexts[i];
                stack.Children[i].IsVisible = true;
            }
            else
            {
                stack.Children[i].IsVisible = false;
                // Clearing DataContext drops a hidden child's link to a model that is no longer in
                // the list.
                stack.Children[i].DataContext = null;
            }
        }
    }

    public static void AddChildrenIfNotEnough(List<ICheckPositionViewModel> dataContexts, StackPanel panel, Func<Control> controlMake)
    {
        int addCount = dataContexts.Count - panel.Children.Count;
        // Zero or less means the panel already has enough children; surplus children are kept, not
        // removed.
        if (addCount <= 0)
            return;

        for (var i = 0; i < addCount; i++)
        {
            Control newControl = controlMake();
            panel.Children.Add(newControl);
        }
    }
}
