using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Команда для создания доставочного заказа
    /// </summary>
    public class CreateDeliveryOrder : IPluginCommand
    {
    }
}
