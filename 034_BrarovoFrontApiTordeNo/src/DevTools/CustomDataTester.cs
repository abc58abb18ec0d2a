/*
 * Adds a plugins-menu button that flips the static CustomDataExtension.EmulateException flag on
 * each press and shows a popup naming the new mode; the button registration sits in Resources, so
 * disposing the tester removes the button.
 */
using System.Reactive.Disposables;
using InterComponentServices;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.UI;

#nullable enable

namespace Brarovo.Front.Api.TordeNo.DevTools;

internal class CustomDataTester : DisposableImpl
{
    private static readonly IOperationService Os = PluginContext.Operations;

    public CustomDataTester()
    {
        var resources = Resources;

        var compDisposable = new CompositeDisposable();
        compDisposable.Add(Os.AddButtonToPluginsMenu("CTD: CustomData эмуляция недоступности", _ =>
        {
            CustomDataExtension.EmulateException = !CustomDataExtension.EmulateException;
            _.Item1.ShowClosePopup("CustomData режим доступности", 
                CustomDataExtension.EmulateException ? "Эумулируется ошибка" : "Нормальный режим");

        }));
        
        resources.Add(compDisposable);
    }
}
