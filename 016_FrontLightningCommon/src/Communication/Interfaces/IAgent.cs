/*
 * Contract for the agent: a one-time Start, an Id, view events that carry a window, a modal window
 * and an action guid, and two semaphores shared with the user-actions component.
 */
using System;
using System.Threading;
using ComponentsLightning;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace FrontLightning.Common.Communication.Interfaces
{
    public interface IAgent
    {
        public string Id { get; }
        public ViewComponentUserActions UserActionsComponent { get; }
        public event AgentEventHandler Event;
        public Semaphore emptyView { get; set; }
        public Semaphore fullView { get; set; }
        public void Start(string argument);
        public delegate void AgentEventHandler(Window window, ModalWindow modal, Guid actionGuid);
    }
}
