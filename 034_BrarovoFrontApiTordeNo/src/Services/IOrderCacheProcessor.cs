using Brarovo.Front.Api.Data.Orders;

namespace Brarovo.Front.Api.TordeNo.Services;

/// <summary>
/// Актуализирует кеш заказов после изменения заказа
/// </summary>
public interface IOrderCacheProcessor
{
    /// <summary>
    /// Обрабатывает новый или измененный заказ
    /// </summary>
    void Process(IOrder order, bool isSavedOrder);

    /// <summary>
    /// Полное удаление заказа из всех коллекций и сервисов
    /// </summary>
    void ForceRemove(IOrder order);
}
