using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using FrontLightning.Common.Enums;
using POS.Models;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

/// <summary>
/// Запуск внешней программы: команда запуска из окна; итог запуска уходит агенту как
/// "ExecuteResult True|False".
/// </summary>
public class ProcessLauncherViewModel : ControlViewModelBase, IProcessLauncherViewModel
{
    private readonly IAgentModel agent;
    private string executablePath = string.Empty;

    public ProcessLauncherViewModel(IProcessLauncherControlInfo info, IWindowInfo window, IAgentModel agent) : base(info)
    {
        this.agent = agent;
        Update(info, window);
    }

    public string ExecutablePath { get => executablePath; set => this.RaiseAndSetIfChanged(ref executablePath, value); }

    public override void Update(IControlInfo info, IWindowInfo window)
    {
        base.Update(info, window);
        // Without launcher info the previous path is kept.
        if (window?.ProcessLauncherInfo != null)
            ExecutablePath = window.ProcessLauncherInfo.ExecutablePath;
    }

    public void SendProcessStartResult(bool isSuccess)
    {
        // The bool is formatted as "True" or "False", giving for example "ExecuteResult True".
        agent.SendAction(new InputInfo { Id = $"ExecuteResult {isSuccess}", Type = InputType.ProcessWaitWindow });
    }

    public override bool Equals(IControlInfo other) => other is IProcessLauncherControlInfo && base.Equals(other);
}
