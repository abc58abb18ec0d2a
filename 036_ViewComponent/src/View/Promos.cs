/*
 * Builds a promo choice window from promos in the Added state, with a description panel for the
 * current selection. Numeric input moves the selection and "ОК" or "Отмена" ends the choice.
 * ProcessInput updates Selection, and the next GetWindow reads it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using InterComponentContracts.Dto;

namespace ViewComponent.View
{
    public class Promos
    {
        private readonly XElement loadedScreens;

        public Promos(Settings settings, List<QrInfo> promos, XElement screens, bool isClear)
        {
            loadedScreens = screens;
            // Only Added promos are kept; non-loyalty ones are shown as they are.
            this.promosToShow = new List<QrInfo>(promos.Count);
            foreach (QrInfo q in promos)
            {
                if (q.State == QrInfo.QrState.Added)
                {
                    if (!q.IsLoyalty)
                    {
                        this.promosToShow.Add(q);
                    }
                    else if (settings.DevParams.LoyaltyNumberRemoveAllowed)
                    {
                        // A loyalty promo appears only when the setting allows it, and then as a
                        // placeholder with a fixed name and empty descriptions.
                        this.promosToShow.Add(new QrInfo()
                        {
                            Name = "Карта накопления",
                            ShortDescription = string.Empty,
                            LongDescription = string.Empty,
                        });
                    }
                }
            }
            // -1 means nothing chosen yet; GetWindow changes it to 0 when there is at least one
            // promo.
            this.Selection = -1;
            this.IsClear = isClear;
        }


        private readonly List<QrInfo> promosToShow;
        public int Selection;
        public bool IsClear;

        public ModalWindow GetWindow()
        {
            PromoChoiceInfoWindow windowpromo = new PromoChoiceInfoWindow(loadedScreens, IsClear);
            windowpromo.Question = IsClear ? "Выберите акцию\nдля отмены" : "Выберите акцию\nдля получения информации";

            for (int i = 0; i < promosToShow.Count; i++)
            {
                PairStringString pair = new PairStringString();
                // The choice key is the list index as text, so the number ProcessInput parses maps
                // back to a position in promosToShow.
                pair.Key = string.Format("{0}", i);
                pair.Value = promosToShow[i].Name ?? "";
                windowpromo.Choices.Add(pair);
                GridHelper.AddName(i.ToString());
            }

            if (Selection < 0 && promosToShow.Count > 0)
            {
                Selection = 0;
            }
            // With no promos, the window has no selected position and no description.
            if (promosToShow.Count == 0)
            {
                return windowpromo;
            }
            // Selection is not range-checked; a parsed value outside 0 to Count-1 throws
            // ArgumentOutOfRangeException here.
            var active = promosToShow[Selection];
            windowpromo.SelectedPosition = Selection;
            windowpromo.ReportName = "Описание";
            windowpromo.ReportText = "Наименование:\n" + active.Name + "\n\n";
            windowpromo.ReportText += "Краткое описание:\n" + active.ShortDescription + "\n\n";
            windowpromo.ReportText += "Полное описание:\n" + active.LongDescription + "\n";

            return windowpromo;
        }

        public void ProcessInput(string input, out bool confirmed, out bool cancelled)
        {
            confirmed = false;
            cancelled = false;

            // Only these exact strings confirm or cancel; other non-numeric input changes nothing.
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
            // selection
            if (int.TryParse(input, out var value))
            {
                Selection = value;
            }
        }
    }
}
