/*
 * Starts the notifier. Its condition holds only while the component is in WaitForStart, and Work
 * subscribes to the sources and then waits for the first notification. Read takes in nothing.
 */
using ComponentBase;

namespace NotifierComponent {
    internal class InputNotifierStartMessage : InputMessage {

        public InputNotifierStartMessage(Component component)
            : base(component) {
            Data = new InterComponentContracts.Datas.ModelNotifierStartData();
        }

        public override bool CalculateCondition() {
            return ((NotifierComponent)Component).InputStartNotificationsCondition();
        }

        public override void Read() {
        }

        public override void Work() {
            ((NotifierComponent)Component).InputStartNotificationsAction();
        }
    }
}
