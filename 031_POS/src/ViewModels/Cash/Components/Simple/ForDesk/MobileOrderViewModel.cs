using System;
using FrontLightning.Common.Enums;
using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForDesk
{
    /// <summary>
    /// Мобильный заказ в списке; нажатие отправляет агенту "MobileOrder " + номер.
    /// </summary>
    public class MobileOrderViewModel : ReactiveObject, IMobileOrderViewModel
    {
        private readonly IAgentModel agent;
        private DateTime updated;
        private bool isVisible;

        public MobileOrderViewModel(IMobileOrderInfo info, IAgentModel agent)
        {
            this.agent = agent;
            Number = info.Number;
            Title = info.Title;
            IsSelect = info.IsSelect;
            BackgroundColor = info.BackgroundColor;
            // Every new order starts visible.
            IsVisible = true;
            Updated = DateTime.Now;
        }

        public DateTime Updated { get => updated; set => this.RaiseAndSetIfChanged(ref updated, value); }
        public bool IsVisible { get => isVisible; set => this.RaiseAndSetIfChanged(ref isVisible, value); }
        /// <summary>
        /// These are plain properties with no change notification.
        /// </summary>
        public string Number { get; set; }
        public string Title { get; set; }
        public bool IsSelect { get; set; }
        public string BackgroundColor { get; set; }

        public void Action()
        {
            // Number "17" gives the id "MobileOrder 17". A null Number gives "MobileOrder " with
            // nothing after it.
            agent.SendAction(new InputInfo { Id = "MobileOrder " + Number, Type = InputType.MobileOrderWindowInput });
        }
    }
}
