using System;

namespace POS.Models.Interfaces
{
    /// <summary>
    /// Интерфейс для класса, содержащин информацию об элементе Napravit, - контроле, который запускает процесс по заданному пути
    /// </summary>
    public interface IProcessLauncherControlInfo : IControlInfo, IInfo
    {
        /// <summary>
        /// Path of the program the control starts.
        /// </summary>
        String ExecutablePath {get;set;}
    }
}
