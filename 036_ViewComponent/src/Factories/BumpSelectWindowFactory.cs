/*
 * Builds the terminal-selection popup. A header row with key "-1" is added first, then one row for
 * each bump terminal. Each terminal row is keyed by its array index and shows the padded code, the
 * padded name and the fixed status "OK", separated by spaces.
 */
using System.Xml.Linq;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    public class BumpSelectWindowFactory
    {
        private readonly XElement loadedScreens;
        private readonly BumpTerminalDto[] bumpTerminals;
        private readonly int stornoSelectedOrderIndex;

        public BumpSelectWindowFactory(XElement screens, BumpTerminalDto[] bumpTerminals, int stornoSelectedOrderIndex)
        {
            loadedScreens = screens;
            this.bumpTerminals = bumpTerminals;
            this.stornoSelectedOrderIndex = stornoSelectedOrderIndex;
        }

        public ModalWindow Create()
        {
            const int maxCodeSize = 6;
            const int maxNameSize = 20;
            // Character 32 is the space that separates the columns in every row.
            char pairSeparator = (char)32;
            var view = new ChoiceTerminalWindow(loadedScreens)
            {
                Question = "Выберите терминал"
            };
            PairStringString content;
            content = new PairStringString
            {
                Key = "-1",
                Value = 
                        ViewHelper.SetLength("Код", maxCodeSize) + 
                        pairSeparator + 
                        ViewHelper.SetLength("Название", maxNameSize-7) + 
                        pairSeparator + 
                        "Состояние"
            };
            view.Choices.Add(content);
            for (var i = 0; i < bumpTerminals.Length; i++)
            {
                var paddedTerminalCode = ViewHelper.SetLength(bumpTerminals[i].Code, maxCodeSize);
                var paddedTerminalName = ViewHelper.SetLength(bumpTerminals[i].Name, maxNameSize);
                content = new PairStringString
                {
                    Key = $"{i}",
                    Value = paddedTerminalCode + pairSeparator + paddedTerminalName + pairSeparator + "OK"
                };
                view.Choices.Add(content);
                // Each row index is also registered with GridHelper.AddName.
                GridHelper.AddName(i.ToString());
            }
            // The offset of one skips the header row. For example, index 0 selects position 1, the
            // first terminal, while -1 would select the header.
            view.SelectedPosition = stornoSelectedOrderIndex + 1;
            return view;
        }
    }
}
