/*
 * Keeps the state of the add/remove modifier screen for one receipt line and writes button names
 * into a caller-owned list of fixed slots. The code writes slots 2 to 8 for size, tray, ice and
 * grill buttons, and slots 10 to 19 for the modifiers that can be added or removed, with slot 19
 * used for "_ЕЩЁ" when there are more than ten. Load has to run first, since every builder reads
 * modifs, and most of them only the first set. Next moves the list by nine, and the builders wrap
 * back to the start once the offset passes the end.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using InterComponentContracts.Models;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace ViewComponent.View
{
    public class ModificatorsMenuData
    {
        readonly Settings settings;
        public List<InternalItem> modifs; // список модификаторов текущей позиции
        public int selectedLine; // выбранная в меню позиция
        /// <summary>
        /// Start of the shown part of the add/remove list, always a multiple of nine unless set
        /// from outside.
        /// </summary>
        public int modificatorsOffset; // сдвиг в списке мода добавить/убрать

        public ModificatorsMenuData(Settings settings)
        {
            this.settings = settings;
            modifs = new List<InternalItem>();
            Reset();
        }
        /// <summary>
        /// Does not clear modifs; it drops the receipt line as well, so the next Load treats any
        /// line as newly selected.
        /// </summary>
        public void Reset()
        {
            selectedLine = -1;
            modificatorsOffset = 0;
        }
        /// <summary>
        /// Unlike the grill menu, every set is kept. Repeated names get " #2", " #3" and so on, and
        /// the offset is kept while the same line stays selected.
        /// </summary>
        public void Load(List<string> modificatorsDto, int receiptSelected)
        {
            if (receiptSelected != selectedLine)
            {
                modificatorsOffset = 0;
                selectedLine = receiptSelected;
            }
            modifs.Clear();
            foreach (var modificatorDto in modificatorsDto)
            {
                var modif = XmlSerializerHelper.Deserialize<InternalItem>(modificatorDto);
                var count = 1;
                for (int i = 0; i < modifs.Count; i++)
                {
                    if (modifs[i].Name == modif.Name || modifs[i].Name.IndexOf(modif.Name + " #") != -1)
                    {
                        ++count;
                    }
                }
                if (count > 1)
                {
                    modif.Name = modif.Name + " #" + count;
                }
                modifs.Add(modif);
            }
        }
        /// <summary>
        /// The size buttons are hidden only on the employee meal screen, and only when the setting
        /// for it is off.
        /// </summary>
        bool ChangeSizeAllowed(string screenName)
        {
            return screenName != Id.ЕдаДляСотр.ToString() || settings.Common.EmployeeMealChangeSizeButtonsEnabled;
        }
        /// <summary>
        /// Only sizes other than the current one get a button: small in slot 2, middle in slot 3,
        /// big in slot 4. A size that matches none of the three configured ones gets no button.
        /// </summary>
        void AddSizeButtons(InternalItem modif, string screenName, List<string> listNames)
        {
            if (ChangeSizeAllowed(screenName))
            {
                for (int i = 0; i < modif.Sizes.Count; i++)
                {
                    if (modif.Size != modif.Sizes[i])
                    {
                        if (modif.Sizes[i] == settings.Size.Small)
                        {
                            listNames[2] = "_" + modif.Sizes[i];
                        }
                        else if (modif.Sizes[i] == settings.Size.Middle)
                        {
                            listNames[3] = "_" + modif.Sizes[i];
                        }
                        else if (modif.Sizes[i] == settings.Size.Big)
                        {
                            listNames[4] = "_" + modif.Sizes[i];
                        }
                    }
                }
            }
        }
        void AddTrayButtons(InternalItem modif, List<string> listNames)
        {
            if (modif.PackageTray != Entities.Enums.PackageTrayType.None)
            {
                listNames[5] = "_" + settings.Common.TrayName; // поднос
                listNames[6] = "_" + settings.Common.PackageName; // пакет
            }
        }
        /// <summary>
        /// A set has grill options when it has any component or any entry in the first three Other
        /// lists.
        /// </summary>
        bool IsGrillExist(InternalItem modifItem)
        {
            return (modifItem.Components.Count > 0 || modifItem.Other[0].Count > 0 ||
                modifItem.Other[1].Count > 0 || modifItem.Other[2].Count > 0);
        }
        /// <summary>
        /// Looks through all Other lists for an entry named exactly "Лед" with a nonzero amount. If
        /// one is found, slot 4 is overwritten, so a "big" size button placed there is replaced.
        /// </summary>
        void AddWithoutIceButton(InternalItem modifItem, List<string> listNames)
        {
            bool ice = false;
            foreach (var modificators in modifItem.Other)
            {
                foreach (var modif in modificators)
                {
                    if (modif.Name == "Лед" && modif.Amount != 0)
                    {
                        ice = true;
                        break;
                    }
                }
                if (ice)
                {
                    break;
                }
            }
            if (ice)
            {
                listNames[4] = Id.БезЛьда.ToString();
            }
        }
        /// <summary>
        /// The sizes and the tray come from the first set only, while the grill buttons (slots 7
        /// and 8) appear if any set has ingredients. The ice check runs after the size buttons, so
        /// it can take over slot 4, and only when there are at least three sets and that set is
        /// fully chosen.
        /// </summary>
        public void ModificatorsHeader(string screenName, List<string> listNames)
        {
            InternalItem modif = null;
            if (modifs.Count > 0)
            {
                modif = modifs[0];
            }

            AddSizeButtons(modif, screenName, listNames); // размеры - маленький, средний, большой
            AddTrayButtons(modif, listNames); // упаковка - поднос, пакет

            for (int i = 0; i < modifs.Count; i++)
            {
                if (IsGrillExist(modifs[i]))
                {
                    listNames[7] = "УдалСпецГриль";
                    listNames[8] = "ГрильМеню";
                }

                if (modifs.Count >= 3 && modifs[i].CurrentChoose == modifs[i].MaxChoose)
                {
                    AddWithoutIceButton(modifs[i], listNames);
                }
            }
        }
        /// <summary>
        /// Four passes over the first set, in this order: ingredients that are in the dish at their
        /// full amount but were lowered, then ingredients that can be added above their initial
        /// amount. In the second group a blank name is kept for an ingredient already at its
        /// maximum, so the others keep their button positions. Codes receives a name to article
        /// pair only for the names that are not blank.
        /// </summary>
        public void ModificatorsForAdding(List<string> listNames,
                                          ref List<KeyValuePair<string, string>> codes)
        {
            InternalItem modif = null;
            var names = new List<string>();

            if (modifs.Count > 0)
            {
                modif = modifs[0];
            }

            // основные модификаторы
            foreach (var modificator in modif.Components)
            {
                if (modificator.Amount < modificator.MaximumAmount &&
                    modificator.InitialAmount == modificator.MaximumAmount)
                {
                    names.Add("_" + modificator.Name);
                    codes.Add(new KeyValuePair<string, string>("_" + modificator.Name, modificator.Article));
                }
            }

            // остальные модификаторы
            for (int i = 0; i < 3; i++)
            {
                foreach (var modificator in modif.Other[i])
                {
                    if (modificator.Amount < modificator.MaximumAmount &&
                        modificator.InitialAmount == modificator.MaximumAmount)
                    {
                        names.Add("_" + modificator.Name);
                        codes.Add(new KeyValuePair<string, string>("_" + modificator.Name, modificator.Article));
                    }
                }
            }

            // основные модификаторы которые иногда включены, но их можно и добавить (до 7-ой кнопки)
            foreach (var modificator in modif.Components)
            {
                if (modificator.InitialAmount < modificator.MaximumAmount)
                {
                    if (modificator.Amount < modificator.MaximumAmount)
                    {
                        names.Add("_" + modificator.Name);
                        codes.Add(new KeyValuePair<string, string>("_" + modificator.Name, modificator.Article));
                    }
                    else
                    {
                        names.Add(string.Empty);
                    }
                }
            }

            // остальные модификаторы которые иногда включены, но их можно добавить (до 7-ой кнопки)
            for (int i = 0; i < 3; i++) // порядок модификаторов критичен
            {
                foreach (var modificator in modif.Other[i])
                {
                    if (modificator.InitialAmount < modificator.MaximumAmount)
                    {
                        if (modificator.Amount < modificator.MaximumAmount)
                        {
                            names.Add("_" + modificator.Name);
                            codes.Add(new KeyValuePair<string, string>("_" + modificator.Name, modificator.Article));
                        }
                        else
                        {
                            names.Add(string.Empty);
                        }
                    }
                }
            }

            // добавляем модификаторы на экран
            if (names.Count <= 10)
            {
                for (int i = 0; i < names.Count; i++)
                {
                    listNames[10 + i] = names[i];
                }
            }
            else
            {
                // Wraps to the first page once Next has gone past the end, for example an offset
                // of 27 with 20 names; Reset also sets selectedLine to -1.
                if (modificatorsOffset >= names.Count)
                {
                    Reset();
                }
                int j = 0;

                for (int i = modificatorsOffset; i < System.Math.Min(modificatorsOffset + 9, names.Count); i++)
                {
                    listNames[10 + j] = names[i];
                    j++;
                }

                listNames[19] = "_ЕЩЁ";
            }
        }
        /// <summary>
        /// The same layout as for adding, but first with ingredients that are in the dish by
        /// default and above their minimum, keeping a blank for those already at the minimum, and
        /// then with ingredients added above a minimum-level start, which get no blank.
        /// </summary>
        public void ModificatorsForRemoving(List<string> listNames,
                                          ref List<KeyValuePair<string, string>> codes)
        {
            InternalItem modif = null;
            var names = new List<string>();

            if (modifs.Count > 0)
            {
                modif = modifs[0];
            }

            // основные модификаторов которые можно убрать из начального состояния
            foreach (var modificator in modif.Components)
            {
                if (modificator.InitialAmount > modificator.MinimumAmount)
                {
                    if (modificator.Amount > modificator.MinimumAmount)
                    {
                        names.Add("_" + modificator.Name);
                        codes.Add(new KeyValuePair<string, string>("_" + modificator.Name, modificator.Article));
                    }
                    else
                    {
                        names.Add(string.Empty);
                    }
                }
            }

            // остальные модификаторов которые можно убрать из начального состояния
            for (int i = 0; i < 3; i++) // порядок модификаторов критичен
            {
                foreach (var modificator in modif.Other[i])
                {
                    if (modificator.InitialAmount > modificator.MinimumAmount)
                    {
                        if (modificator.Amount > modificator.MinimumAmount)
                        {
                            names.Add("_" + modificator.Name);
                            codes.Add(new KeyValuePair<string, string>("_" + modificator.Name, modificator.Article));
                        }
                        else
                        {
                            names.Add(string.Empty);
                        }
                    }
                }
            }

            // основные модификаторы которые иногда включены, но их можно и убрать (до 7-ой кнопки)
            foreach (var modificator in modif.Components)
            {
                if (modificator.InitialAmount == modificator.MinimumAmount && modificator.Amount > modificator.MinimumAmount)
                {
                    names.Add("_" + modificator.Name);
                    codes.Add(new KeyValuePair<string, string>("_" + modificator.Name, modificator.Article));
                }
            }

            // остальные модификаторы которые иногда включены, но их можно убрать (до 7-ой кнопки)
            for (int i = 0; i < 3; i++) // порядок модификаторов критичен
            {
                foreach (var modificator in modif.Other[i])
                {
                    if (modificator.InitialAmount == modificator.MinimumAmount && modificator.Amount > modificator.MinimumAmount)
                    {
                        names.Add("_" + modificator.Name);
                        codes.Add(new KeyValuePair<string, string>("_" + modificator.Name, modificator.Article));
                    }
                }
            }

            // добавляем модификаторы на экран
            if (names.Count <= 10)
            {
                for (int i = 0; i < names.Count; i++)
                {
                    listNames[10 + i] = names[i];
                }
            }
            else
            {
                if (modificatorsOffset >= names.Count)
                {
                    Reset();
                }
                int j = 0;

                for (int i = modificatorsOffset; i < System.Math.Min(modificatorsOffset + 9, names.Count); i++)
                {
                    listNames[10 + j] = names[i];
                    j++;
                }

                listNames[19] = "_ЕЩЁ";
            }
        }
        /// <summary>
        /// Does not check the end itself; the next ForAdding or ForRemoving call wraps the offset
        /// back to zero.
        /// </summary>
        public void Next() // следующие 9 модификаторов
        {
            modificatorsOffset += 9;
        }
    }
}
