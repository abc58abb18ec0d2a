using System;

namespace POS.Models.Interfaces
{
    /// <summary>
    /// Интерфейс для класса, содержащин информацию об элементе Napravit, - контроле, который запускает процесс по заданному пути
    /// </summary>
    public interface IProcessLauncherInfo : IInfo
    {
        /// <summary>
        /// Path of the program to start.
        /// </summary>
        String ExecutablePath { get; set; }
    }
}
