using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Добавить оплату по карте перфосрационным тендером возможно к текущему открытому заказу
    /// </summary>
    public class AddTenderCard : IPluginCommand
    {
        /// <summary>
        /// Carries no arguments; the card payment goes to whichever order is current.
        /// </summary>
        public AddTenderCard()
        {
        }
    }
}
