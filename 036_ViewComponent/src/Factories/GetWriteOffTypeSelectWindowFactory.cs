/*
 * Builds a choice modal that lists write-off reasons keyed by position and highlights the
 * previously selected reason.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System.Xml.Linq;
using NLog;

namespace ViewComponent.Factories
{
    internal class GetWriteOffTypeSelectWindowFactory
    {
        public ModalWindow Create(List<string> types, XElement loadedScreens, ILogger log, string writeOffPaymentTypeSelected)
        {
            int pos = 0;
            string question = "Выберите основание для списания";

            var answers = new Dictionary<string, string>();
            for (int i = 0; i < types.Count; i++)
            {
                answers.Add($"{i}", types[i]);
                log.Info(types[i]);
                log.Info(writeOffPaymentTypeSelected);
                // If the selected reason matches no entry, pos stays 0; if it appears more than
                // once, the last match wins. Each pass logs the type, the selection and the
                // current pos.
                if (types[i] == writeOffPaymentTypeSelected)
                {
                    pos = i;
                }
                log.Info(pos);
            }

            return new ChoiceWindow(question, answers, loadedScreens, false)
            {
                SelectedPosition = pos
            };

        }
    }
}
