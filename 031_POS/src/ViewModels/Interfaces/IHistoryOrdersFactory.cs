/*
 * Creates a history-orders view-model without arguments.
 */
namespace POS.ViewModels.Interfaces
{
    public interface IHistoryOrdersFactory
    {
        public IHistoryOrdersViewModel Create();
    }
}
