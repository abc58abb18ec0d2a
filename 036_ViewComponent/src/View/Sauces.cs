/*
 * Collects names from modifier items into an index-keyed choice window, and numeric input sets the
 * selection. An item is listed when it is fully chosen with no required minimum. Its sauces with a
 * positive amount are listed too, subject to an extra rule for one article.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using InterComponentContracts.Models;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.View
{
    public class Sauces
    {
        private readonly XElement loadedScreens;
        private readonly List<string> sauces;

        public Sauces(List<InternalItem> modifs, int multiplier, XElement screens)
        {
            loadedScreens = screens;
            this.multiplier = multiplier;
            sauces = new List<string>();
            foreach (var internalItem in modifs)
            {
                // Example: MaxChoose 2, CurrentChoose 2, MinChoose 0 adds the item; MinChoose 1 or
                // MaxChoose 0 does not.
                if (internalItem.CurrentChoose == internalItem.MaxChoose
                    && internalItem.MaxChoose > 0
                    && internalItem.MinChoose == 0)
                {
                    sauces.Add(internalItem.Name);
                }

                for (int j = 0; j < internalItem.Sauces.Count; j++)
                {
                    if (internalItem.Sauces[j].Amount > 0)
                    {
                        // Article "40000100" is listed only when Amount exceeds the free sauce
                        // slots MaxSauces - CurrentSauces. With MaxSauces 3 and CurrentSauces 1,
                        // Amount 2 gives 0 and is skipped, while Amount 3 is listed.
                        if ((internalItem.Sauces[j].Article != "40000100") || (internalItem.Sauces[j].Amount - (internalItem.MaxSauces - internalItem.CurrentSauces) > 0))
                        {
                            sauces.Add(internalItem.Sauces[j].Name);
                        }
                    }
                }
            }
            // -1 until GetWindow runs.
            selection = -1;
        }

        public int selection;
        public int multiplier;
        public ModalWindow GetWindow()
        {
            var message = "Выберите наименование";
            var choices = new Dictionary<string, string>();
            for (var i = 0; i < sauces.Count; i++)
            {
                choices.Add(i.ToString(), sauces[i]);
            }
            // Each GetWindow call resets selection to 0 whenever there are choices, discarding any
            // earlier input.
            if (choices.Any())
                selection = 0;
            return new ChoiceWindow(message, choices, loadedScreens, false);
        }

        public void ProcessInput(string input, out bool confirmed, out bool cancelled)
        {
            confirmed = false;
            cancelled = false;

            if (input == "ОК")
            {
                confirmed = true;
                return;
            }
            else if (input == "Отмена")
            {
                cancelled = true;
                return;
            }
            if (int.TryParse(input, out var value))
            {
                // The parsed index is not checked against the sauce count.
                selection = value;
            }
        }
    }
}
