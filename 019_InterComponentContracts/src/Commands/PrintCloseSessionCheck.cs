using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Команда печати Z-отчета (закрытие смены)
    /// Данные печати берутся из кеша
    /// </summary>
    public class PrintCloseSessionCheck : IPluginCommand
    {
    }
}
