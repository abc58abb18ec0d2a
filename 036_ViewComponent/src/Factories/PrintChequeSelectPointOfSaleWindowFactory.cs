/*
 * Builds the cash-register choice list from an XML-serialized array of points of sale. It
 * highlights the register stored in the shared search parameters and sets that register to the
 * first one when none is chosen.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ViewComponent.Factories
{
    internal class PrintChequeSelectPointOfSaleWindowFactory
    {
        private readonly XElement loadedScreens;
        private readonly string pointsOfSale;
        private readonly PrintOrderSearchParams printOrderSearchParams;

        public PrintChequeSelectPointOfSaleWindowFactory(
            XElement loadedScreens,
            string pointsOfSaleSerialized,
            PrintOrderSearchParams printOrderSearchParams)
        {
            this.loadedScreens = loadedScreens;
            this.pointsOfSale = pointsOfSaleSerialized;
            this.printOrderSearchParams = printOrderSearchParams;
        }

        public ModalWindow Create()
        {
            var question = "Выберите кассовое устройство";
            PointOfSale[] pointsOfSaleArray = XmlSerializerHelper.Deserialize<PointOfSale[]>(pointsOfSale);
            // Zero means no register has been chosen yet, so the first entry's number is written
            // back; First throws if the array is empty.
            if (printOrderSearchParams.SelectedCashRegisterNum == 0)
            {
                printOrderSearchParams.SelectedCashRegisterNum = pointsOfSaleArray.First().CashRegisterNumber;
            }

            // Keys are register numbers and labels are names; duplicate register numbers make
            // ToDictionary throw.
            Dictionary<string, string> choices = pointsOfSaleArray.ToDictionary(
                p => p.CashRegisterNumber.ToString(),
                p => p.Name);
            int index = 0;
            // Finds the first entry with the selected number; if none matches, index stays 0.
            for (int i = 0; i < pointsOfSaleArray.Length; i++)
            {
                if (pointsOfSaleArray[i].CashRegisterNumber == printOrderSearchParams.SelectedCashRegisterNum)
                {
                    index = i;
                    break;
                }
            }

            return new ChoiceWindow(question, choices, loadedScreens, true)
            {
                SelectedPosition = index
            };
        }
    }
}
