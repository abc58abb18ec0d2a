using InterComponentContracts.Dto.Order;

namespace InterComponentContracts.Datas
{
    /// <summary>
    /// Данные нотификации для просчёта плагинами
    /// </summary>
    public class PluginMailContent : ComponentBase.Data
    {
        /// <summary>
        /// Содержимое нотификации (сериализована через SerializeObject)
        /// </summary>
        public string SerializedNotificationData { get; set; } = string.Empty;

        /// <summary>
        /// Данные заказа нотификации
        /// </summary>
        public OrderDto NotificationOrderData { get; set; }

        /// <summary>
        /// NotificationOrderData is copied by reference, so source and copy share one OrderDto.
        /// </summary>
        public override void Copy(ComponentBase.Data data)
        {
            SerializedNotificationData = ((PluginMailContent)data).SerializedNotificationData;
            NotificationOrderData = ((PluginMailContent)data).NotificationOrderData;
        }
    }
}
