/*
 * Builds a window with two kitchen-monitor lists, available monitors on the left and selected ones
 * on the right, and translates its button presses back into commands. Left entries are keyed and
 * registered with GridHelper as their index, and right entries as "second " plus the index. The
 * static ProcessInput relies on exactly those forms to tell the two sides apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Entities.Models;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent
{
    public class MultipleKitchenMonitor
    {
        private readonly ILogger logger;

        public MultipleKitchenMonitor(XElement screens, ILogger logger)
        {
            this.logger = logger;
            LoadedScreens = screens;
        }

        private XElement LoadedScreens { get; }
        private KitchenListWindow Modal { get; set; }

        public ModalWindow GetWindow(KitchenMonitorSelectionData kitchenMonitorSelectionData)
        {
            Modal = new KitchenListWindow();

            Modal.Buttons = GetButtons();
            Modal.Title1 = "Мониторы кухни";
            Modal.Title2 = "Мониторы кухни для включения";

            // With null data only the buttons and titles are set, and both choice lists stay
            // unset.
            if (kitchenMonitorSelectionData != null)
            {
                var monitors1 = kitchenMonitorSelectionData.AvailableMonitors.Monitors;
                var monitors2 = kitchenMonitorSelectionData.SelectedMonitors.Monitors;
                Modal.Choice1 = new List<PairStringString>(monitors1.Length);
                Modal.Choice2 = new List<PairStringString>(monitors2.Length);

                for (int i = 0; i < monitors1.Length; i++)
                {
                    Modal.Choice1.Add(new PairStringString { Key = i.ToString(), Value = monitors1[i].Name });
                    GridHelper.AddName(i.ToString());
                }

                for (int i = 0; i < monitors2.Length; i++)
                {
                    Modal.Choice2.Add(new PairStringString { Key = i.ToString(), Value = monitors2[i].Name });
                    GridHelper.AddName("second " + i);
                }

                // Selection indices are copied as given, with no check against the list lengths.
                Modal.Selected1 = kitchenMonitorSelectionData.AvailableMonitors.SelectedMonitorIndex;
                Modal.Selected2 = kitchenMonitorSelectionData.SelectedMonitors.SelectedMonitorIndex;
            }

            return Modal;
        }

        private List<Button> GetButtons()
        {
            var id = ScreenSystemId.kitchenlist;

            var buttonsCollection = LoadedScreens.Element(id.ToString());
            var result = new  List<Button>();
            // A missing screen is logged and an empty button list returned; otherwise every btn
            // element keeps its own text as its name.
            if (buttonsCollection == null)
            {
                logger.Error("Can't find screen {@Screen}", id);
            }
            else
            {
                var outputStrs = new List<string>();
                var buttons = buttonsCollection.Elements("btn").ToArray();
                foreach (var t in buttons)
                {
                    outputStrs.Add(t.Value);
                }

                result = GridHelper.CreateButtonsCollectionNames(buttons, outputStrs);
            }
            return result;
        }

        public static string ProcessInput(string input)
        {
            int index;
            // Numeric input is tried first, so "3" becomes the first Id value, a space and 3.
            if (Int32.TryParse(input, out index))
            {
                return $"{Id.КухнМонВыбрЛев} {index}";
            }

            int index2;
            // A "second 2" press yields the other Id value, a space and 2; the prefix test ignores
            // case.
            if (input.ToLower().StartsWith("second") && Int32.TryParse(input.Split(' ')[1], out index2))
            {
                return $"{Id.КухнМонВыбрПрав} {index2}";
            }
            
            if (input == "Отмена")
            {
                return "Назад";
            }

            if (input == "ОК")
            {
                return "KitchenMonitorsConfigurationConfirmed";
            }

            // Anything else, including unknown ids, passes through unchanged.
            return input;
        }
    }
}
