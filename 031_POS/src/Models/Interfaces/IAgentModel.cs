using FrontLightning.Common.Communication.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Configuration;

namespace POS.Models.Interfaces;

/// <summary>
/// Связь UI с агентом: превращает кадры агента в IWindowInfo (Event) и нажатия UI — во входные
/// действия агента (SendAction).
/// </summary>
public interface IAgentModel
{
    string Title { get; set; }

    bool IsVersionVisible { get; set; }

    IAgent Agent { get; }

    IFolderConfig FolderConfig { get; set; }

    IControlInfoFactory ControlInfoFactory { get; set; }

    event AgentModelEventHandler Event;

    void SendAction(object action);

    void LetsGo(string argument);

    void Stop();

    public delegate void AgentModelEventHandler(IWindowInfo window);
}
