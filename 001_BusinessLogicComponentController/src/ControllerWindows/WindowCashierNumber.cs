namespace BusinessLogicComponent.Controller.ControllerWindows
{
    /// <summary>
    /// В этом классе реализована логика ввода идентификатора кассира.
    /// </summary>
    public class WindowCashierNumber : WindowBase
    {
        public enum WindowState
        {
            Closed, AskNumber, Confirmed
        }

        WindowState windowState;

        // Окно ввода идентификатора кассира
        public WindowField IdField;

        public string FieldText;

        public WindowCashierNumber(BusinessLogicControllerComponent controller) : base(controller) 
        {
            Reset();
        }

        public override void ProcessPosUserAction()
        {
            // A redraw is requested on every call, even when the window is not asking for a
            // number.
            Controller.ComponentState = ControllerStates.UpdateView;
            
            // Only the AskNumber state passes keypad input to the field; after a close or confirm,
            // keys are ignored until Reset.
            if (windowState == WindowState.AskNumber)
            {
                IdField.ProcessPosUserAction(); // обработка пользовательского ввода
                switch (IdField.State)
                {
                    case WindowField.WindowStates.Closed: // если ввод закрыт без подтверждения, закрывается это окно
                        windowState = WindowState.Closed; 
                        break;
                    case WindowField.WindowStates.Opened: // если ввод продолжается, запоминаем текст
                        FieldText = IdField.Field;
                        windowState = WindowState.AskNumber;
                        break;
                    case WindowField.WindowStates.Confirmed: // если ввод подтвержден, запоминаем результат и переходим в состояние Подтверждено
                        windowState = WindowState.Confirmed;                        
                        break;
                }
            }
            
            switch (windowState)
            {
                // Cancel and confirm both send "GetCashierInfo"; a cancel is told apart only by
                // the empty CashierBadgeId.
                case WindowState.Closed: // передача отказа от ввода в основной контроллер
                    this.Controller.CashierBadgeId = string.Empty;
                    FieldText = string.Empty;
                    this.Controller.ControllerUserAction = "GetCashierInfo";
                    this.Controller.ProcessPosUserAction();
                    break;
                case WindowState.AskNumber: // ввод продолжается, передаем текст для отрисовки
                    this.Controller.CashierBadgeId = FieldText;
                    break;
                case WindowState.Confirmed: // передача результата в основной контроллер
                    // FieldText holds the last text reported while the field was Opened, which is
                    // the confirmed value because confirming does not change the text.
                    this.Controller.CashierBadgeId = FieldText;
                    // Cleared after handing the number to the controller, so the window shows an
                    // empty line next time.
                    FieldText = string.Empty;
                    
                    this.Controller.ControllerUserAction = "GetCashierInfo";
                    this.Controller.ProcessPosUserAction();
                    break;
            }
        }

        public override void ProcessPosCallResult()
        {

        }

        public void Reset()
        { // начальное состояние окна
            windowState = WindowState.AskNumber;
            IdField = new WindowField(this.Controller);
            FieldText = string.Empty;
            this.Controller.CashierBadgeId = string.Empty;
        }
    }
}
