namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Получение списка заказов, которые пробиты в данной кассовой смене, в виде строк с данными о каждом заказе.
    /// Выполняется параметризованный запрос во фронт.
    /// Если параметров звпрашиваемых данных нет, то запрашивается последний заказ.
    /// </summary>
    public class ButtonGetPastOrdersByParamsForPrint : ButtonBase
    {
        public ButtonGetPastOrdersByParamsForPrint(BusinessLogicControllerComponent controller) : base(controller)
        { }

        public override void Action()
        {
            // Same request as the on-screen list; the print variant differs only in the action
            // text it passes through.
            Controller.Function = Controller.ControllerUserAction;
            Controller.ChangeToPreloaderBeforeCallModel(true);
        }
    }
}
