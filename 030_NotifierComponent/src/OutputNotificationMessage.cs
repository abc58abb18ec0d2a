/*
 * Publishes the notification held in the component's single slot. The condition holds while the
 * state is SendNotification, and Write copies the text and the optional order DTO into
 * PluginNotificationData.
 */
using ComponentBase;

namespace NotifierComponent {
    internal class OutputNotificationMessage : OutputMessage {

        public OutputNotificationMessage(Component component)
            : base(component) {
            Data = new InterComponentContracts.Datas.PluginNotificationData();
        }

        public override bool CalculateCondition() {
            return ((NotifierComponent)Component).OutputNotificationCondition();
        }

        public override void Write() {
            ((InterComponentContracts.Datas.PluginNotificationData)Data).SerializedNotificationData = ((NotifierComponent)Component).SerializedNotificationData;
            ((InterComponentContracts.Datas.PluginNotificationData)Data).NotificationOrderData = ((NotifierComponent)Component).OrderDataToSend;
        }

        /// <summary>
        /// Releases the slot, after which a waiting producer overwrites the properties, so Write
        /// must read them first; the call then blocks until the next notification.
        /// </summary>
        public override void Work() {
            ((NotifierComponent)Component).OutputNotificationAction();
        }
    }
}
