/*
 * Hidden at construction, this control keeps the "Loader" style class on vbLoader in step with its
 * own visibility on each render: the class is added while the control is visible and removed once
 * it is hidden.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;
using System;
using System.Collections.Generic;
using System.Linq;

namespace POS.Views.Controls;

public partial class PreLoaderControl : UserControl
{
    public PreLoaderControl()
    {
        IsVisible = false;
        InitializeComponent();
    }

    public override void Render(DrawingContext context)
    {
        base.Render(context);

        if (IsVisible)//загрузка
        {
            if (!vbLoader.Classes.Contains("Loader"))
            {
                // The change is posted rather than applied directly, so it runs after the current
                // render pass.
                Dispatcher.UIThread.Post(() => vbLoader.Classes.Add("Loader"));
            }
        }
        else//загрузка окончательно завершена
        {
            if (vbLoader.Classes.Contains("Loader"))
            {
                Dispatcher.UIThread.Post(() => vbLoader.Classes.Remove("Loader"));
            }
        }
    }
}
