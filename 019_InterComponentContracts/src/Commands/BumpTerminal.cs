using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Передать команду на кухонный терминал с обновлением данных
    /// </summary>
    public class BumpTerminal : IPluginCommand
    {
        /// <summary>
        /// Команда для передачи на плагин кухонного терминала
        /// </summary>
        /// <param name="cmd">Команда</param>
        public BumpTerminal(string cmd)
        {
            // The command text is stored unchecked; null or empty strings pass through to the
            // kitchen terminal plugin.
            Command = cmd;
        }

        /// <summary>
        /// Команда для плагина кухонного терминала
        /// </summary>
        public string Command { get; }
    }
}
