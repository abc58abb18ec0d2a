/*
 * Builds a business-day choice window that lists today and earlier days, newest first, and marks
 * the entry matching the selected date in the search parameters. If that date is unset, it is
 * first set to today. The shared search parameters are changed in place, so later readers see this
 * default.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    internal class StornoSelectDateFactory
    {
        private readonly XElement loadedScreens;
        private readonly StornoOrderSearchParams stornoSearchParams;
        private readonly Settings settings;

        public StornoSelectDateFactory(XElement loadedScreens, StornoOrderSearchParams stornoSearchParams, Settings settings)
        {
            this.loadedScreens = loadedScreens;
            this.stornoSearchParams = stornoSearchParams;
            this.settings = settings;
        }

        public ModalWindow Create()
        {
            var buttons = new Dictionary<string, string>();
            var currentDate = DateTime.Today;

            if (stornoSearchParams.StornoSelectedDate == default(DateTime))
            {
                stornoSearchParams.StornoSelectedDate = currentDate;
            }
            var message = "Выберите бизнес день";
            int selectedPosition = 0;
            
            // Buttons run from today back MaxStornoDays-1 days. Keys use the round-trip "O" format
            // and labels use dd.MM.yyyy. With 3 days and yesterday selected, the list is today,
            // yesterday and the day before, and the position is 1. A selected date outside the
            // range, or one with a time part, leaves position 0, and zero or fewer days gives no
            // buttons.
            for (var i = 0; i < settings.Common.MaxStornoDays; i++)
            {
                var day = currentDate.AddDays(-i);
                if (day == stornoSearchParams.StornoSelectedDate) selectedPosition = i;
                buttons.Add(day.ToString("O"), day.ToString("dd.MM.yyyy"));
            }

            return new ChoiceWindow(message, buttons, loadedScreens, true)
            {
                SelectedPosition = selectedPosition
            };
        }
    }
}
