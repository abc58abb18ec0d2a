/*
 * Base for the input windows: holds the shared controller and gives empty virtual handlers for
 * user actions and call results, which subclasses override.
 */
namespace BusinessLogicComponent.Controller.ControllerWindows
{
    // Базовый класс для окон ввода
    public class WindowBase
    {
        protected BusinessLogicControllerComponent Controller;
        public WindowBase(BusinessLogicControllerComponent controller)
        {
            this.Controller = controller;
        }

        public virtual void ProcessPosUserAction()
        {

        }

        public virtual void ProcessPosCallResult()
        {

        }
    }
}
