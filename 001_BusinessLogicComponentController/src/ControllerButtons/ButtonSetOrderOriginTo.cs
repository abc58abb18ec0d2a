/*
 * Applies the restaurant section chosen in the order origin window. Choosing the current section
 * only shows an error. A known host section is mapped to an order origin and saved to the common
 * settings, and an application restart is requested on a pool thread one second later. A name that
 * cannot be mapped is logged, and a name outside the host sections resets the screens.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    using System.Linq;
    using System.Threading;
    using global::Entities;
    using Entities.Events;
    using global::Brarovo.Front.Api.TordeNo.Common;
    using global::Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
    using global::Brarovo.Front.Api.TordeNo.Common.Enums;

    public class ButtonSetOrderOriginTo : ButtonBase
    {
        public ButtonSetOrderOriginTo(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // Everything after the first space is the name, so names that contain spaces stay
            // whole; with no space, IndexOf returns -1 and the whole action becomes the name.
            var selectedRestaurantSectionName = this.Controller.ControllerUserAction.Substring(this.Controller.ControllerUserAction.IndexOf(' ') + 1);
            if (selectedRestaurantSectionName == this.Controller.CashTerminalData.RestaurantSectionName)
            {
                this.Controller.ShowPreviousScreen(false);
                this.Controller.ShowError(InternalMessage.CurrentOrderOriginSelected);
                return;
            }

            if (this.Controller.CashTerminalData.HostRestaurantSections.Contains(selectedRestaurantSectionName))
            {
                this.Controller.ShowPreviousScreen(false);
                this.Controller.ShowMessage(InternalMessage.RestartRequiredForChangeOrderOrigin, true);

                OrderOriginMappings orderOriginMappings = this.Controller.Settings.OrderOriginMappings;
                // The setting changes only when the mapping succeeds and also yields a non-null
                // origin.
                if (OrderOriginMapper.TryGetOrderOrigin(selectedRestaurantSectionName, orderOriginMappings, out OrderOriginTypes? orderOriginType)
                    && orderOriginType.HasValue)
                {
                    this.Controller.Settings.Common.OrderOrigin = orderOriginType.Value;
                    // The restart runs off the calling thread after the delay, so Action returns
                    // at once instead of blocking for a second.
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        Thread.Sleep(System.TimeSpan.FromSeconds(1));
                        ApplicationEventPublisher.RequestRestart(new ApplicationRestartRequiredEvent());
                    });
                }
                else
                {
                    this.Controller.ShowPreviousScreen(false);
                    this.Controller.Log.Warn("The restaurant section name {@SelectedRestaurantSectionName} cannot be mapped to the order origin.", selectedRestaurantSectionName);
                }
            }
            else
            {
                // A name that is not among HostRestaurantSections is logged and all screens are
                // reset.
                this.Controller.Log.Warn("Can not process action: {@Action}", this.Controller.ControllerUserAction);
                this.Controller.ResetScreens();
            }
        }
    }
}
