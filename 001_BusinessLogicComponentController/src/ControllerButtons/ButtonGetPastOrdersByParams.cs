namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Получение списка заказов, которые пробиты в данной кассовой смене, в виде строк с данными о каждом заказе.
    /// Выполняется параметризованный запрос во фронт.
    /// Если параметров звпрашиваемых данных нет, то запрашивается последний заказ.
    /// </summary>
    public class ButtonGetPastOrdersByParams : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonGetPastOrdersByParams(BusinessLogicControllerComponent controller) : base(controller)
        { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            // The action text is passed unchanged as the model command, parameters included.
            Controller.Function = Controller.ControllerUserAction;
            Controller.ChangeToPreloaderBeforeCallModel(true);
        }
        //---------------------------------------------------------------------------
    }
}
