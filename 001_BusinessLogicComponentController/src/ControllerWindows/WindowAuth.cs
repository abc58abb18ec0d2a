using System;

namespace BusinessLogicComponent.Controller.ControllerWindows
{
    /// <summary>
    /// В этом классе реализована логика ввода идентификатора и кода (пароля) для авторизации кассира.
    /// </summary>
    public class WindowAuth : WindowBase
    {
        // Состояния окна авторизации:
        public enum AuthState
        {
            Closed, AskId, AskPassword, Confirmed
        }

        AuthState authState;

        // Окно ввода идентификатора кассира
        public WindowField IdField;
        // Окно ввода кода (пароля) кассира
        public WindowField PasswordField;

        public string FieldText;


        /// <summary>
        /// Reset runs from the constructor, so the controller's auth display state is set to "id"
        /// with an empty field as soon as the window is created.
        /// </summary>
        public WindowAuth(BusinessLogicControllerComponent controller) : base(controller)
        {
            Reset();
        }

        // Функция для маскирования пароля при вводе
        private string Mask(String text)
        {
            string ret = string.Empty;

            for(int i = 0; i < text.Length; i++)
            {
                ret += "*";
            }

            return ret;
        }

        public override void ProcessPosUserAction()
        {
            // Every keypad action, including one that closes the window, asks the controller to
            // redraw.
            Controller.ComponentState = ControllerStates.UpdateView;

            switch (authState)
            {
                case AuthState.AskId:
                    
                    // Keypad actions go only to the field of the current step, so digits typed
                    // while asking for the id never reach the code field.
                    IdField.ProcessPosUserAction();
                    switch (IdField.State)
                    {
                        case WindowField.WindowStates.Closed: // Если окно закрыто, значит НАЗАД, отказ от авторизации
                            authState = AuthState.Closed; 
                            break;
                        case WindowField.WindowStates.Opened: // Если пользователь продолжает ввод, сохраняем текст для отрисовки
                            FieldText = IdField.Field;
                            break;
                        // The id field keeps its text after confirming, and that text is sent
                        // later as the manager id.
                        case WindowField.WindowStates.Confirmed: // Если подтвержден ввод, переходим в режим ввода пароля
                            authState = AuthState.AskPassword;
                            // Clears the display text so the code step starts from an empty line
                            // on screen.
                            FieldText = string.Empty;
                            break;
                    }                    
                    break;
                case AuthState.AskPassword:
                    PasswordField.ProcessPosUserAction();
                    switch (PasswordField.State)
                    {
                        case WindowField.WindowStates.Closed: // Если окно закрыто, значит НАЗАД, отказ от авторизации кассира.
                            authState = AuthState.Closed;
                            break;
                        case WindowField.WindowStates.Opened: // Если пользователь продолжает ввод, сохраняем текст для отрисовки (маскируем пароль)
                            // Only the masked text is given to the controller for display; the
                            // real code stays in PasswordField.Field.
                            FieldText = Mask(PasswordField.Field);
                            break;
                        case WindowField.WindowStates.Confirmed: // Ввод пароля завершен, окно закрывается (вводимый пользователем код авторизации передается в основной контроллер и проверяется)
                            authState = AuthState.Confirmed; 
                            break;
                    }
                    break;                
            }

            // This second switch reads the state that the first switch may just have changed, so a
            // close or confirm is reported in the same call.
            switch (authState)
            {
                // Closed and Confirmed are not reset here, so any later call reports the same
                // outcome again until Reset is called.
                case AuthState.Closed:
                    this.Controller.AuthState = string.Empty;
                    this.Controller.AuthField = string.Empty;
                    // The action name is set before the controller call, because the controller
                    // handles the value it finds in ControllerUserAction.
                    this.Controller.ControllerUserAction = "ManagerApproveCanceled";
                    this.Controller.ProcessPosUserAction();
                    break;
                case AuthState.AskId:
                    this.Controller.AuthState = "id";
                    this.Controller.AuthField = this.FieldText;
                    break;
                case AuthState.AskPassword:
                    this.Controller.AuthState = "password";
                    this.Controller.AuthField = this.FieldText;                    
                    break;
                case AuthState.Confirmed: // передача кода авторизации в основной контроллер для дальнейших действий                   
                    this.Controller.AuthState = string.Empty;
                    this.Controller.AuthField = string.Empty;
                    // Both values are non-empty at this point, because a field confirms only when
                    // its text is not empty.
                    this.Controller.ManagerId = IdField.Field; 
                    this.Controller.ManagerCode = PasswordField.Field;    
                    this.Controller.ControllerUserAction = "ManagerApprove"; 
                    this.Controller.ProcessPosUserAction();                    
                    break;                                           
            }
        }

        public override void ProcessPosCallResult()
        {
            
        }

        public void Reset()
        { // начальное состояние окна
            authState = AuthState.AskId;
            IdField = new WindowField(this.Controller);
            PasswordField = new WindowField(this.Controller);
            FieldText = string.Empty;
            this.Controller.AuthState = "id";
            this.Controller.AuthField = string.Empty;
        }
    }
}
