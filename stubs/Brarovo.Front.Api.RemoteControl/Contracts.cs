// Stand-in for the host's remote control of kitchen bump terminals: what a terminal and a call result are.
using System;

namespace Brarovo.Front.Api.RemoteControl.Contracts
{
    /// <summary>
    /// A bump terminal plugin found on the network.
    /// </summary>
    public interface IPluginInfo
    {
        int ModuleId { get; }
        string TerminalCode { get; }
        string TerminalName { get; }
        string RegisteredExternalOperation { get; }
    }
}

namespace Brarovo.Front.Api.RemoteControl.Models
{
    public enum OperationResultStatus
    {
        Success,
        Error
    }

    public interface IOperationResult
    {
        OperationResultStatus Status { get; }
        string ErrorMessage { get; }
        Exception Exception { get; }
    }

    public interface IOperationResult<out T> : IOperationResult
    {
        T Result { get; }
    }

    public sealed class OperationResult<T> : IOperationResult<T>
    {
        public OperationResultStatus Status { get; init; }
        public string ErrorMessage { get; init; }
        public Exception Exception { get; init; }
        public T Result { get; init; }
    }
}
