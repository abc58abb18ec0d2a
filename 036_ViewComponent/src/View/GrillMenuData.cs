/*
 * Holds the grill menu state for one receipt line: the modifier sets of that line, which of them
 * is the current tab, and how far the ingredient list is scrolled. Load fills modifs from XML
 * strings and keeps the tab and scroll only while the same receipt line stays selected.
 * CreateIngredientsBlock then builds the tab row and a page of at most six ingredients from that
 * state, and passes each visible tab and each visible +/- button name to GridHelper.AddName. Up,
 * Down and SelectTab change only the tab and scroll fields, so the caller has to rebuild the block
 * afterwards to show the change.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using InterComponentContracts.Models;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace ViewComponent.View
{
    public class GrillMenuData
    {
        readonly Settings settings;
        /// <summary>
        /// Filled only by Load, and tab names in it are kept unique, which SelectTab relies on when
        /// it looks a tab up by name.
        /// </summary>
        public List<InternalItem> modifs; // список модификаторов текущей позиции
        public int selectedModificators;  // выбранный модификатор
        public int selectedLine;          // выбранная в меню позиция
        public int grillOffset;           // начало списка ингредиентов
        /// <summary>
        /// Total count of ingredients of the current tab as last counted by CreateIngredientsBlock;
        /// until then it holds the 6 set by ResetTab, so Down returns false.
        /// </summary>
        public int grillMaxOffset;        // количество доступных ингредиентов выбранного модификатора

        public GrillMenuData(Settings settings)
        {
            this.settings = settings;
            modifs = new List<InternalItem>();
            Reset();
        }
        public void Reset()
        {
            // Unlike ResetTab, this also forgets the receipt line, so the next Load starts from
            // the first tab even for the same line.
            modifs.Clear();
            selectedLine = -1;
            ResetTab();
        }
        public void ResetTab()
        {
            selectedModificators = 0;
            grillOffset = 0;
            grillMaxOffset = 6;
        }
        /// <summary>
        /// Strips only leading underscores, so "__Соус" becomes "Соус" while "Соус_1" stays as is;
        /// an all-underscore name becomes empty.
        /// </summary>
        string FilterUnderscores(string str)
        {
            var i = 0;
            while (i < str.Length && str[i] == '_')
            {
                i++;
            }

            return str.Substring(i);
        }
        /// <summary>
        /// Only modifier sets whose CurrentChoose equals MaxChoose are kept. Repeated names get a
        /// numeric suffix: loading "Соус" three times gives "Соус", "Соус #2" and "Соус #3",
        /// because the third one matches both earlier names.
        /// </summary>
        public void Load(List<string> modificatorsDto, int receiptSelected)
        {
            // Keeps the current tab and scroll when the same line is reloaded, for example after a
            // change inside it.
            if(receiptSelected != selectedLine)
            {
                ResetTab();
                selectedLine = receiptSelected;
            }
            modifs.Clear();
            foreach (var modificatorDto in modificatorsDto)
            {
                var modif = XmlSerializerHelper.Deserialize<InternalItem>(modificatorDto);
                if (modif.CurrentChoose == modif.MaxChoose) // модификаторов больше не выбрать
                {
                    modif.Name = FilterUnderscores(modif.Name);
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
        }
        /// <summary>
        /// Counts one per fully chosen set with MaxChoose above zero and MinChoose of zero, plus
        /// one per sauce with a positive amount in each fully chosen set. The "without sauce"
        /// article is counted only when its amount is larger than the sauces still free: with
        /// Amount 2, MaxSauces 3 and CurrentSauces 1 it gives 2 - 2 = 0 and is skipped.
        /// </summary>
        public int CountSaucesTypes()
        {
            int count = 0;
            foreach(var modif in modifs)
            {
                if (modif.CurrentChoose == modif.MaxChoose && modif.MaxChoose > 0 && modif.MinChoose == 0)
                {
                    ++count; // для дополнительных наборов с выбором единственного блюда
                }
                if (modif.CurrentChoose == modif.MaxChoose)
                {
                    for (int i = 0; i < modif.Sauces.Count; ++i)
                    {
                        if (modif.Sauces[i].Amount > 0)
                        {
                            if (modif.Sauces[i].Article != settings.Modifiers.WithoutSauceNumber ||
                                modif.Sauces[i].Amount - (modif.MaxSauces - modif.CurrentSauces) > 0)
                            {
                                ++count;
                            }
                        }
                    }
                }
            }
            return count;
        }
        /// <summary>
        /// Returns true when no stop-list entry has this article, so an empty stop list enables
        /// every ingredient.
        /// </summary>
        bool IsModificatorEnabled(List<Entities.DirtyModels.StopListItem> stops, string article)
        {
            int i = 0;
            while (i < stops.Count && stops[i].Number != article)
            {
                ++i;
            }
            return i == stops.Count;
        }
        /// <summary>
        /// Used when there are at most four sets: every set gets its own tab and SelectedButton is
        /// set to the position of the current one.
        /// </summary>
        InternalItem AddAllModificatorsToTabs(IngredientsBlock ingridientsBlock)
        {
            InternalItem selectedModif = null;
            int j;
            int selectedButton = 0;
            ingridientsBlock.TopIngridients.Clear();
            for (j = 0; j < modifs.Count; j++) // заполняем все вкладки (<=4)
            {
                if (j == selectedModificators) // текущая вкладка
                {
                    selectedModif = modifs[j];
                    ingridientsBlock.SelectedButton = selectedButton;
                }
                ingridientsBlock.TopIngridients.Add(modifs[j].Name);
                GridHelper.AddName(modifs[j].Name);
                selectedButton++;
            }
            return selectedModif;
        }
        /// <summary>
        /// Shows the page of three tabs that holds the current set, followed by the "ЕЩЁ..." tab.
        /// With seven sets and selectedModificators 4 the page is 1, so tabs 3, 4 and 5 are shown;
        /// with five sets the same page shows only 3 and 4.
        /// </summary>
        InternalItem AddPageModificatorsToTabs(IngredientsBlock ingridientsBlock)
        {
            InternalItem selectedModif = null;
            int selectedButton = 0;
            ingridientsBlock.TopIngridients.Clear(); // построение страницы с 3 вкладками модификаторов

            int currentPage = selectedModificators / 3;

            for (int j = 3 * currentPage; j < System.Math.Min(3 * currentPage + 3, modifs.Count); j++) // заполняем страницу (max=3)
            {
                if (j == selectedModificators) // текущая вкладка
                {
                    selectedModif = modifs[j];
                    ingridientsBlock.SelectedButton = selectedButton;
                }
                ingridientsBlock.TopIngridients.Add(modifs[j].Name);
                GridHelper.AddName(modifs[j].Name);
                selectedButton++;
            }
            ingridientsBlock.TopIngridients.Add("ЕЩЁ...");
            GridHelper.AddName("ЕЩЁ...");

            return selectedModif;
        }
        /// <summary>
        /// Returns null only when there are no sets. If selectedModificators points past the list,
        /// no tab matched, so the first set and button 0 are taken instead.
        /// </summary>
        InternalItem GetModificatorsFromSelectedTab(IngredientsBlock ingridientsBlock)
        {
            InternalItem selectedModif = null;
            if (modifs.Count > 0) // модификаторы есть
            {
                if (modifs.Count <= 4) // вкладки - максимум на 4 модификатора
                {
                    selectedModif = AddAllModificatorsToTabs(ingridientsBlock);
                }
                else // вкладки - пагинация по три модификатора
                {
                    selectedModif = AddPageModificatorsToTabs(ingridientsBlock);
                }
                // если выбранный модификатор не найден - выбираем первый среди имеющихся
                if (selectedModif == null) // ошибка в счётчике вкладок - создаём первую
                {
                    selectedModif = modifs[0];
                    ingridientsBlock.SelectedButton = 0;
                }
            }
            return selectedModif;
        }
        /// <summary>
        /// Adds the ingredients a dish has by default, those with both a positive maximum and a
        /// positive default amount, from Components and then from Other[0], Other[1] and Other[2]
        /// in that order. Other needs at least three lists here.
        /// </summary>
        void AddDefaultModificators(List<Entities.DirtyModels.StopListItem> stops,
                                    InternalItem Modif, List<Ingredient> allIngredients)
        {
            // основные ингредиенты
            foreach (var modificator in Modif.Components)
            {
                if (modificator.MaximumAmount > 0 && modificator.DefaultAmount > 0)
                {
                    var ingredient = new Ingredient { Name = "_" + modificator.Name };

                    // Price is divided by 100 before formatting, so a Price of 4550 is shown as
                    // the text of 45.50.
                    ingredient.Cost = (modificator.Price / 100.0M).ToPriceText();

                    // Minus is offered only above the minimum and plus only below the maximum, so
                    // at the minimum only the plus button is registered later.
                    ingredient.AllowMinus = modificator.Amount > modificator.MinimumAmount;
                    ingredient.AllowPlus = modificator.Amount < modificator.MaximumAmount;
                    ingredient.ShowLine = false;
                    ingredient.IsEnabled = IsModificatorEnabled(stops, modificator.Article);
                    allIngredients.Add(ingredient);
                }
            }

            // всё остальное
            for (int i = 0; i < 3; i++)
            {
                foreach (var modificator in Modif.Other[i])
                {
                    if (modificator.MaximumAmount > 0 && modificator.DefaultAmount > 0)
                    {
                        var ingredient = new Ingredient { Name = "_" + modificator.Name };

                        ingredient.Cost = (modificator.Price / 100.0M).ToPriceText();

                        ingredient.AllowMinus = modificator.Amount > modificator.MinimumAmount;
                        ingredient.AllowPlus = modificator.Amount < modificator.MaximumAmount;
                        ingredient.ShowLine = false;
                        ingredient.IsEnabled = IsModificatorEnabled(stops, modificator.Article);
                        allIngredients.Add(ingredient);
                    }
                }
            }
        }
        /// <summary>
        /// The ref flag makes only the first call do anything, so the separator appears once,
        /// between the default group and the added group, and not when the default group is empty.
        /// </summary>
        void LineSepartionForFirstItem(List<Ingredient> allIngredients, ref bool firstAdditional)
        {
            // для первого ингредиента ставим линию-отделитель если есть последние
            if (firstAdditional)
            {
                firstAdditional = false;
                if (allIngredients.Count > 0)
                {
                    allIngredients[allIngredients.Count - 1].ShowLine = true;
                }
            }
        }
        /// <summary>
        /// Adds ingredients that are not in the dish by default (DefaultAmount of zero) but can be
        /// added, in the same Components then Other order.
        /// </summary>
        void AddAdditionalModificators(List<Entities.DirtyModels.StopListItem> stops,
                                       InternalItem Modif, List<Ingredient> allIngredients)
        {
            var firstAdditional = true;

            // основные ингредиенты
            foreach (var modificator in Modif.Components)
            {
                if (modificator.MaximumAmount > 0 && modificator.DefaultAmount == 0)
                {
                    LineSepartionForFirstItem(allIngredients, ref firstAdditional);

                    var ingredient = new Ingredient { Name = "_" + modificator.Name };
                    ingredient.Cost = (modificator.Price / 100.0M).ToPriceText();

                    ingredient.AllowMinus = modificator.Amount > modificator.MinimumAmount;
                    ingredient.AllowPlus = modificator.Amount < modificator.MaximumAmount;
                    ingredient.ShowLine = false;
                    ingredient.IsEnabled = IsModificatorEnabled(stops, modificator.Article);
                    allIngredients.Add(ingredient);
                }
            }

            // всё остальное
            for (int i = 0; i < 3; i++)
            {
                foreach (var modificator in Modif.Other[i])
                {
                    if (modificator.MaximumAmount > 0 && modificator.DefaultAmount == 0)
                    {
                        LineSepartionForFirstItem(allIngredients, ref firstAdditional);

                        var ingredient = new Ingredient { Name = "_" + modificator.Name };
                        ingredient.Cost = (modificator.Price / 100.0M).ToPriceText();

                        ingredient.AllowMinus = modificator.Amount > modificator.MinimumAmount;
                        ingredient.AllowPlus = modificator.Amount < modificator.MaximumAmount;
                        ingredient.ShowLine = false;
                        ingredient.IsEnabled = IsModificatorEnabled(stops, modificator.Article);
                        allIngredients.Add(ingredient);
                    }
                }
            }
        }
        /// <summary>
        /// The tray and the package are offered as two pseudo ingredients with a price of "0": the
        /// one now chosen offers only minus and the other only plus, so the user can switch between
        /// them. They are added only when the set has a package type other than None.
        /// </summary>
        void AddPackageInfoAsModificators(InternalItem Modif, List<Ingredient> allIngredients)
        {
            // добавляем позиции подноса и пакета - всегда в конец листа, линия - на предыдущем ингредиенте всегда
            if (Modif.PackageTray != Entities.Enums.PackageTrayType.None)
            {
                if (allIngredients.Count > 0)
                {
                    allIngredients[allIngredients.Count - 1].ShowLine = true;
                }

                // поднос
                var ingredient = new Ingredient { Name = "_" + settings.Common.TrayName };
                ingredient.Cost = "0";
                ingredient.AllowMinus = Modif.PackageTray == Entities.Enums.PackageTrayType.Tray;
                ingredient.AllowPlus = !(Modif.PackageTray == Entities.Enums.PackageTrayType.Tray);
                ingredient.ShowLine = false;
                allIngredients.Add(ingredient);

                // пакет
                ingredient = new Ingredient { Name = "_" + settings.Common.PackageName };
                ingredient.Cost = "0";
                ingredient.AllowMinus = Modif.PackageTray == Entities.Enums.PackageTrayType.Package;
                ingredient.AllowPlus = !(Modif.PackageTray == Entities.Enums.PackageTrayType.Package);
                ingredient.ShowLine = false;
                allIngredients.Add(ingredient);
            }
        }
        /// <summary>
        /// The order matters for scrolling: default ingredients first, then the added ones, then
        /// tray and package, and grillOffset counts positions in this combined list.
        /// </summary>
        List<Ingredient> IngredientsInSpecialOrder(List<Entities.DirtyModels.StopListItem> stops, InternalItem Modif)
        {
            var allIngredients = new List<Ingredient>();

            // три уровня ингридиентов в специальном порядке: основные - сначала дефолт, потом от продавца, потом пакет
            AddDefaultModificators(stops, Modif, allIngredients);
            AddAdditionalModificators(stops, Modif, allIngredients);
            AddPackageInfoAsModificators(Modif, allIngredients);

            return allIngredients;
        }
        /// <summary>
        /// The result holds the tab names and at most six ingredients, starting at grillOffset, of
        /// the current set. With 14 ingredients and grillOffset 12, only items 12 and 13 are shown.
        /// </summary>
        public IngredientsBlock CreateIngredientsBlock(List<Entities.DirtyModels.StopListItem> stops)
        {
            var ingridientsBlock = new IngredientsBlock();
            InternalItem selectedModif = null;
            ingridientsBlock.Ingridients = new List<Ingredient>();
            ingridientsBlock.TopIngridients = new List<string>();

            // составление списка всех модификаторов
            // создание вкладок выбора модификатора
            selectedModif = GetModificatorsFromSelectedTab(ingridientsBlock);

            // заполняем три уровня ингридиентов
            if (selectedModif != null)
            {
                var allIngredients = IngredientsInSpecialOrder(stops, selectedModif);

                // отображаем только ингредиенты с 0 до 6 (либо меньше, если ингредиентов меньше, чем 6)
                grillMaxOffset = allIngredients.Count;
                for (int i = grillOffset; i < System.Math.Min(grillOffset + 6, allIngredients.Count); i++)
                {
                    ingridientsBlock.Ingridients.Add(allIngredients[i]);

                    // добавляем видимый ингредиент на сетку
                    if (allIngredients[i].AllowMinus)
                    {
                        GridHelper.AddName(allIngredients[i].Name + "-");
                    }

                    if (allIngredients[i].AllowPlus)
                    {
                        GridHelper.AddName(allIngredients[i].Name + "+");
                    }
                }
            }

            return ingridientsBlock;
        }
        /// <summary>
        /// Moves back by one page of six; at offset 0 to 5 nothing changes and false is returned.
        /// </summary>
        public bool Up() // сдвиг грильного меню вверх
        {
            var res = false;
            if(grillOffset >= 6)
            {
                grillOffset -= 6;
                res = true;
            }
            return res;
        }
        /// <summary>
        /// Moves forward by six while a later page exists: with 14 ingredients the offset goes 0,
        /// 6, 12 and stops there, since 12 + 6 is not below 14.
        /// </summary>
        public bool Down() // сдвиг грильного меню вниз
        {
            var res = false;
            if(grillOffset + 6 < grillMaxOffset)
            {
                grillOffset += 6;
                res = true;
            }
            return res;
        }
        public bool SelectTab(string tabName)
        {
            var res = false;
            // "ЕЩЁ..." moves to the first tab of the next page of three and wraps: with seven sets
            // there are (7 + 2) / 3 = 3 pages, so from page 2 it goes back to page 0 and tab 0.
            if (tabName == "ЕЩЁ...")
            {
                int page = selectedModificators / 3;
                int pageCount = (modifs.Count + 2) / 3;
                page = (page + 1) % pageCount;
                selectedModificators = 3 * page;
                grillOffset = 0;
                grillMaxOffset = 6;
                res = true;
            }
            else
            {
                // The first set with this exact name is chosen, and the ingredient scroll starts
                // again from the top.
                int i = 0;
                while (i < modifs.Count && modifs[i].Name != tabName)
                    ++i;
                if (i < modifs.Count)
                {
                    selectedModificators = i;
                    grillOffset = 0;
                    grillMaxOffset = 6;
                    res = true;
                }
            }
            return res;
        }
    }
}
