/*
 * Opens kitchen monitor configuration by requesting kitchen and queue statuses. The command comes
 * from a static MultipleKitchenService method and is sent through the preloader.
 */
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработка кнопки меню настройки кухонного монитора.
    /// </summary>
    public class ButtonKitchenConfigurationMenu : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonKitchenConfigurationMenu(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.Function = MultipleKitchenService.CreateGetKitchenAndQueueStatusesCommand();
            Controller.ChangeToPreloaderBeforeCallModel(true);
        }
        //---------------------------------------------------------------------------
    }
}
