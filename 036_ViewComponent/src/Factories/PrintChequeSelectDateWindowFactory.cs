/*
 * Builds a business-day choice list running from today back through the configured receipt copy
 * period. It highlights the day stored in the shared search parameters.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ViewComponent.Factories
{
    public class PrintChequeSelectDateWindowFactory
    {
        private readonly PrintOrderSearchParams printOrderSearchParams;
        private readonly XElement loadedScreens;
        private readonly Settings settings;

        public PrintChequeSelectDateWindowFactory(
            PrintOrderSearchParams printOrderSearchParams,
            XElement loadedScreens,
            Settings settings)
        {
            this.printOrderSearchParams = printOrderSearchParams;
            this.loadedScreens = loadedScreens;
            this.settings = settings;
        }

        public ModalWindow Create()
        {
            DateTime today = DateTime.Today;
            // An unset date defaults to today and is written back into the shared parameters, so
            // later steps see it.
            if (printOrderSearchParams.SelectedDate == default(DateTime))
            {
                printOrderSearchParams.SelectedDate = today;
            }

            var dateList = new Dictionary<string, string>();
            var question = "Выберите бизнес день";
            int index = 0;
            // With a period of 3 the list is today, yesterday and the day before; a period of 0
            // gives an empty list.
            for (var i = 0; i < settings.Common.ReceiptCopyPeriodInDays; i++)
            {
                var date = today.AddDays(-i);
                // The listed dates are midnight values, so a SelectedDate with a time part or
                // outside the period matches nothing, and index stays 0 (today).
                if (date == printOrderSearchParams.SelectedDate)
                {
                    index = i;
                }

                // The key is the round-trip "O" form of the date, and the label is dd.MM.yyyy.
                dateList.Add(date.ToString("O"), date.ToString("dd.MM.yyyy"));
            }
            return new ChoiceWindow(question, dateList, loadedScreens, true)
            {
                SelectedPosition = index
            };
        }
    }
}
