/*
 * Builds a choice window of points of sale deserialized from XML, keyed by cash register number
 * and labelled by name, with the selected register from the search parameters highlighted.
 */
using System.Linq;
using System.Xml.Linq;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    internal class StornoSelectPosWindowFactory
    {
        private readonly XElement loadedScreens;
        private readonly string pointsOfSale;
        private readonly StornoOrderSearchParams stornoSearchParams;

        public StornoSelectPosWindowFactory(XElement loadedScreens, string pointsOfSale, StornoOrderSearchParams stornoSearchParams)
        {
            this.loadedScreens = loadedScreens;
            this.pointsOfSale = pointsOfSale;
            this.stornoSearchParams = stornoSearchParams;
        }

        public ModalWindow Create()
        {
            var message = "Выберите кассовое устройство";
            var pos = XmlSerializerHelper.Deserialize<PointOfSale[]>(pointsOfSale);

            //установим по умолчанию первую кассу
            if (stornoSearchParams.StornoSelectedCashRegisterNum == 0)
            {
                // Register number 0 means none is chosen, so the first entry becomes the default
                // and is written back to the shared search parameters. An empty array makes First
                // throw.
                stornoSearchParams.StornoSelectedCashRegisterNum = pos.First().CashRegisterNumber;
            }

            // ToDictionary throws if two entries share a register number.
            var buttons = pos
                .ToDictionary(p => p.CashRegisterNumber.ToString(), p => p.Name);
            
            var selectedPos = 0;

            // Finds the index of the selected register, and the position stays 0 if none matches.
            // For example, registers 5, 7 and 9 with 7 selected give position 1.
            for (int i = 0; i < pos.Length; i++)
            {
                if (pos[i].CashRegisterNumber == stornoSearchParams.StornoSelectedCashRegisterNum)
                {
                    selectedPos = i;
                    break;
                }
            }
            
            return new ChoiceWindow(message, buttons, loadedScreens, true)
            {
                SelectedPosition = selectedPos
            };
        }
    }
}
