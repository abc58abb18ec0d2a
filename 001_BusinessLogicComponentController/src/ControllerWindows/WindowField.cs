/*
 * Collects up to nine digits from keypad actions named in the controller's ControllerUserAction
 * and tracks whether input is open, confirmed or abandoned. A parent window calls
 * ProcessPosUserAction once per action, then reads State and Field to choose its own next step.
 * Digit actions append, the clear action empties the text, the back action empties it, sets the
 * controller's Multiplier to -1 and closes, and enter confirms only non-empty text.
 */
namespace BusinessLogicComponent.Controller.ControllerWindows
{
    /// <summary>
    /// Окно ввода числа с клавиатуры. Данное окно входит в состав более сложных окон.
    /// </summary>
    public class WindowField : WindowBase
    {
        public enum WindowStates
        {
            Closed, Opened, Confirmed
        }
        public WindowStates State;

        const int MaxLen = 9; // максимальное количество цифр

        public string Field; // создержимое окна ввода

        public WindowField(BusinessLogicControllerComponent controller) : base(controller) 
        {
            State = WindowStates.Opened;
            Field = string.Empty;
        }

        private void Append(string str)
        {
            // Digits past the ninth are silently dropped; with nine digits stored, another digit
            // leaves Field unchanged.
            if (Field.Length < MaxLen)
                Field += str;
        }

        private void Clear()
        {
            Field = string.Empty;
        }

        private void Close()
        {            
            Field = string.Empty;
            this.Controller.Multiplier = -1;
            State = WindowStates.Closed;
        }

        private void Confirm()
        {
            // Enter on empty input leaves State as Opened, so the parent window keeps asking.
            if (!string.IsNullOrEmpty(Field))
                State = WindowStates.Confirmed;            
        }

        public override void ProcessPosUserAction()
        {            
            // Action names not listed here fall through and change nothing.
            switch (this.Controller.ControllerUserAction)
            {
                case "ПинНоль": Append("0"); break;
                case "ПинОдин": Append("1"); break;
                case "ПинДва": Append("2"); break;
                case "ПинТри": Append("3"); break;
                case "ПинЧетыре": Append("4"); break;
                case "ПинПять": Append("5"); break;
                case "ПинШесть": Append("6"); break;
                case "ПинСемь": Append("7"); break;
                case "ПинВосемь": Append("8"); break;
                case "ПинДевять": Append("9"); break;
                case "ПинОчист": Clear(); break; // Очистка ввода
                case "ПинНазад": Close(); break; // Назад (отказ от ввода)
                case "ПинВВОД": Confirm(); break; // Подтверждение ввода
            }
        }

        public override void ProcessPosCallResult()
        {

        }
    }
}
