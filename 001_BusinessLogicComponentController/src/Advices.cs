using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using InterComponentContracts.Models;
using NLog;
using InterComponentContracts;
using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Dto.Order;

namespace BusinessLogicComponent.Controller
{
    /// <summary>
    /// Блок комбо и подсказок продолжения и изменении заказа.
    /// </summary>
    public class Advices
    {
        /// <summary>
        /// Список подсказок, конфигурируемых в XML-файле.
        /// </summary>
        readonly List<AdviceMessages> AdviceMessages;

        private readonly Settings settings;
        private readonly ILogger Log;
        private readonly ProductsAndCombos productsAndCombos;

        int[] itemsCount;
        int[] itemsCount2;
        int[] itemsParent;
        int[] itemsParentCountBefore;
        int usedChangedItems;

        /// <summary>
        /// Список комбо.
        /// </summary>
        public List<ComboVariant> ComboVariants;

        /// <summary>
        /// Выделенные пункты комбо, для вывода информации в лог.
        /// </summary>
        int[] chooses;

        /// <summary>
        /// Имя экрана по умолчанию.
        /// </summary>
        private string defaultScreen;

        /// <summary>
        /// Флаг дефолтного экрана завтраков.
        /// </summary>
        private bool defaultBreakfast;

        /// <summary>
        /// Флаг дефолтного экрана обеда.
        /// </summary>
        private bool defaultLunch;

        /// <summary>
        /// Флаг дефолтного экрана ночи.
        /// </summary>
        private bool defaultNight;

        /// <summary>
        /// Имя второго вариативного шага.
        /// </summary>
        private string comboStepName2;

        /// <summary>
        /// Имя третьего вариативного шага.
        /// </summary>
        private string comboStepName3;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="settings">Настройки приложения.</param>
        /// <param name="fileName">Полный путь к файлу с настройками сообщений для операторов.</param>
        /// <param name="Log">Логгер.</param>
        /// <param name="productsAndCombos">Продукты и комбо.</param>
        public Advices(Settings settings, string fileName, ILogger Log, ProductsAndCombos productsAndCombos)
        {
            this.settings = settings;
            this.Log = Log;
            this.productsAndCombos = productsAndCombos;
            ComboVariants = new List<ComboVariant>();
            AdviceMessages = new List<AdviceMessages>();

            try
            {
                // Any failure while loading or parsing is only logged. Screens read before the
                // failure stay in the list, and the advices then answer with the "advice missing"
                // text.
                var eScreens = XElement.Load(fileName).Elements("Screen");

                foreach (var eScreen in eScreens)
                {
                    var m = new AdviceMessages();
                    m.ScreenName = eScreen.Attribute("name")?.Value;

                    var eParams = eScreen.Elements("Param");

                    foreach (var param in eParams)
                    {
                        string name = param.Attribute("name")?.Value;
                        string message = param.Attribute("message")?.Value;
                        // Unknown parameter names are ignored. A missing attribute leaves the hint
                        // null, and the hint methods replace null with the "advice missing" text.
                        switch (name)
                        {
                            case "HintToChangeSize":
                                m.HintToChangeSize = message;
                                break;
                            case "HintForComboStep1":
                                m.HintForComboStep1 = message;
                                break;
                            case "HintForComboStep2":
                                m.HintForComboStep2 = message;
                                m.ComboStepName2 = param.Attribute("comboStepName")?.Value;
                                break;
                            case "HintForComboStep3":
                                m.HintForComboStep3 = message;
                                m.ComboStepName3 = param.Attribute("comboStepName")?.Value;
                                break;
                            case "HintForFourthChoice":
                                m.HintForFourthChoice = message;
                                m.ScreenToGo = param.Attribute("screenToGo")?.Value;
                                break;
                            case "HintForDesserts":
                                m.HintForDesserts = message;
                                break;
                            case "HintForKidsCombo":
                                m.HintForKidsCombo = message;
                                break;
                        }
                    }

                    // Entries are kept in file order; with duplicate screen names only the first
                    // is used by GetCurrentAdvices.
                    AdviceMessages.Add(m);

                    defaultScreen = String.Empty;
                    comboStepName2 = String.Empty;
                    comboStepName3 = String.Empty;
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "Файл настроек для подсказок не найден, либо не валиден.");
            }
        }

        /// <summary>
        /// Проверка на соответствие текущего размера набору размеров возомжных в комбо.
        /// </summary>
        /// <param name="group">Шаг в составном продукте.</param>
        /// <param name="size">Размер продукта.</param>
        /// <returns>true - подходит, false - не подходит.</returns>
        private bool IsComboStepAppliable(ComboGroupDto group, string size)
        {
            bool found = false;
            // An empty size list means the step is offered in every combo size.
            if (group.AvailableInSizes.Count == 0)
            {
                found = true;
            }
            else
            {
                foreach (var e in group.AvailableInSizes)
                {
                    if (size == e)
                    {
                        found = true;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Добавить вариант комбо.
        /// </summary>
        /// <param name="comboPrice">Цена комбо.</param>
        /// <param name="productsPrice">Сумма цен продуктов в комбо.</param>
        /// <param name="comboCode">Код комбо в системе Brarovo.Front.</param>
        /// <param name="comboSize">Размер комбо в системе Brarovo.Front.</param>
        /// <param name="comboItems">Список последовательных идентификаторов продуктов в комбо.</param>
        /// <param name="comboSteps">Список последовательных идентификаторов шагов комбо.</param>
        private void AddComboVariant(int comboPrice, int productsPrice, string comboCode, string comboSize, List<int> comboItems, List<StepType> comboSteps)
        {
            // A variant is kept only when buying the items separately costs more than the combo.
            // For example, products totalling 500 against a combo price of 420 give a
            // PriceDifference of 80; a zero or negative difference is only logged.
            int discount = productsPrice - comboPrice;
            if (discount > 0)
            {
                ComboVariant comboVariant = new ComboVariant();
                comboVariant.ComboCode = comboCode;
                comboVariant.ComboSize = comboSize;
                foreach (var e in comboItems)
                {
                    comboVariant.ComboChoices.Add(e);
                }
                foreach (var e in comboSteps)
                {
                    comboVariant.ComboSteps.Add(e);
                }
                comboVariant.PriceDifference = discount;
                ComboVariants.Add(comboVariant);
            }
            else
            {
                Log.Debug("У комбо {0} некорректная цена.", comboCode);
            }
        }

        /// <summary>
        /// Проверка на соответствие размера продукта размеру комбо.
        /// </summary>
        /// <param name="productSizeMap">Массив размеров продукта в составе комбо.</param>
        /// <param name="comboSize">Размер комбо.</param>
        /// <returns></returns>
        private bool IsSizeAppliableForCombo(ComboSizeMapItemDto productSizeMap, string comboSize)
        {
            // A size map with no combo size fits any combo size. Inactive entries and negative
            // sequence ids are never offered.
            if (productSizeMap.ComboSize == comboSize || String.IsNullOrEmpty(productSizeMap.ComboSize))
            {
                if (productSizeMap.Active && productSizeMap.SequenceId >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Определить тип шага комбо.
        /// </summary>
        private StepType GetStepType(int step, string groupName)
        {
            var stepType = StepType.Unknown;
            // The first group is always typed First. Later groups are typed by matching the group
            // name against the step names configured for the current screen. Any other group stays
            // Unknown and can never be the absent step in SearchCombosStep.
            if (step == 0)
            {
                stepType = StepType.First;
            }
            else if (groupName == comboStepName2)
            {
                stepType = StepType.Second;
            }
            else if (groupName == comboStepName3)
            {
                stepType = StepType.Third;
            }
            return stepType;
        }

        private bool ChooseZeroPriceProductIfExist(ComboDto spec, string size, int step, int comboPrice,
           int productsPrice, string comboCode, List<int> comboItems, List<StepType> comboSteps)
        {
            var group = spec.VariableGroups[step];

            bool found = false;

            foreach (var product in group.Products)
            {
                foreach (var productSizeMap in product.SizeMap)
                {
                    if (IsSizeAppliableForCombo(productSizeMap, size) && IsOptionalOrZeroPrice(productSizeMap.SequenceId))
                    {
                        found = true;
                        comboItems.Add(productSizeMap.SequenceId);
                        RecListComboForSize(spec, size, step + 1, comboPrice + productSizeMap.Price,
                        productsPrice + productsAndCombos.Prices[productSizeMap.SequenceId], comboCode, comboItems, comboSteps);
                        comboItems.RemoveAt(comboItems.Count - 1);
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Перебор вариантов комбо по шагу, который может содержать подходящий размер комбо.
        /// </summary>
        /// <param name="spec">Спецификация комбо.</param>
        /// <param name="size">Размер комбо.</param>
        /// <param name="step">Номер шага комбо.</param>
        /// <param name="comboPrice">Цена комбо.</param>
        /// <param name="productsPrice">Цена продуктов входящих в комбо.</param>
        /// <param name="comboCode">Код комбо в Brarovo.Front.</param>
        /// <param name="comboItems">Идентификатор блюда входящего задействованного в комбо.</param>
        /// <param name="comboSteps">Идентификатор шага комбо.</param>
        private void RecListComboForSizeAndAppliableStep(ComboDto spec, string size, int step, int comboPrice,
            int productsPrice, string comboCode, List<int> comboItems, List<StepType> comboSteps)
        {
            var group = spec.VariableGroups[step];

            // When a step offers a zero-price product of the right size, only those products are
            // enumerated and the paid ones in the same step are skipped. This keeps free choices
            // from multiplying the number of variants.
            if (!ChooseZeroPriceProductIfExist(spec, size, step, comboPrice,
           productsPrice, comboCode, comboItems, comboSteps))
            {
                foreach (var product in group.Products)
                {
                    foreach (var productSizeMap in product.SizeMap)
                    {
                        if (IsSizeAppliableForCombo(productSizeMap, size))
                        {
                            comboItems.Add(productSizeMap.SequenceId);
                            RecListComboForSize(spec, size, step + 1, comboPrice + productSizeMap.Price,
                            productsPrice + productsAndCombos.Prices[productSizeMap.SequenceId], comboCode, comboItems, comboSteps);
                            comboItems.RemoveAt(comboItems.Count - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Перебор вариантов комбо по шагу, который может не содержать подходящий размер комбо.
        /// </summary>
        /// <param name="spec">Спецификация комбо.</param>
        /// <param name="size">Размер комбо.</param>
        /// <param name="step">Номер шага комбо.</param>
        /// <param name="comboPrice">Цена комбо.</param>
        /// <param name="productsPrice">Цена продуктов входящих в комбо.</param>
        /// <param name="comboCode">Код комбо в Brarovo.Front.</param>
        /// <param name="comboItems">Идентификатор блюда входящего задействованного в комбо.</param>
        /// <param name="comboSteps">Идентификатор шага комбо.</param>
        private void RecListComboForSizeAndOptionalStep(ComboDto spec, string size, int step, int comboPrice,
            int productsPrice, string comboCode, List<int> comboItems, List<StepType> comboSteps)
        {
            // A step that is not offered in this combo size still gets a -1 placeholder. That
            // keeps comboItems aligned with comboSteps and with the group index, and -1 is later
            // treated as an optional item.
            comboItems.Add(-1);
            RecListComboForSize(spec, size, step + 1, comboPrice, productsPrice, comboCode, comboItems, comboSteps);
            comboItems.RemoveAt(comboItems.Count - 1);
        }

        /// <summary>
        /// Перебор вариантов комбо по шагу.
        /// </summary>
        /// <param name="spec">Спецификация комбо.</param>
        /// <param name="size">Размер комбо.</param>
        /// <param name="step">Номер шага комбо.</param>
        /// <param name="comboPrice">Цена комбо.</param>
        /// <param name="productsPrice">Цена продуктов входящих в комбо.</param>
        /// <param name="comboCode">Код комбо в Brarovo.Front.</param>
        /// <param name="comboItems">Идентификатор блюда входящего задействованного в комбо.</param>
        /// <param name="comboSteps">Идентификатор шага комбо.</param>
        private void RecListComboForSizeAndStep(ComboDto spec, string size, int step, int comboPrice,
            int productsPrice, string comboCode, List<int> comboItems, List<StepType> comboSteps)
        {
            var group = spec.VariableGroups[step];

            comboSteps.Add(GetStepType(step, group.Name));

            if (IsComboStepAppliable(group, size))
            {
                RecListComboForSizeAndAppliableStep(spec, size, step, comboPrice,
                productsPrice, comboCode, comboItems, comboSteps);
            }
            else
            {
                RecListComboForSizeAndOptionalStep(spec, size, step, comboPrice,
                productsPrice, comboCode, comboItems, comboSteps);
            }

            comboSteps.RemoveAt(comboSteps.Count - 1);

        }

        /// <summary>
        /// Перебор вариантов комбо по размеру.
        /// </summary>
        /// <param name="spec">Спецификация комбо.</param>
        /// <param name="size">Размер комбо.</param>
        /// <param name="step">Номер шага комбо.</param>
        /// <param name="comboPrice">Цена комбо.</param>
        /// <param name="productsPrice">Цена продуктов входящих в комбо.</param>
        /// <param name="comboCode">Код комбо в Brarovo.Front.</param>
        /// <param name="comboItems">Идентификатор блюда входящего задействованного в комбо.</param>
        /// <param name="comboSteps">Идентификатор шага комбо.</param>
        private void RecListComboForSize(ComboDto spec, string size, int step, int comboPrice,
            int productsPrice, string comboCode, List<int> comboItems, List<StepType> comboSteps)
        {
            // Depth-first walk over the variable groups. Every level pushes one entry onto
            // comboItems and comboSteps and pops it after the recursive call, so at the leaf both
            // lists hold exactly one entry per group, index-aligned. TakeItemsStep relies on that
            // alignment.
            if (step < spec.VariableGroups.Count)
            {
                RecListComboForSizeAndStep(spec, size, step, comboPrice, productsPrice, comboCode, comboItems, comboSteps);
            }
            else
            {
                int cnt = 0;
                for (int i = 0; i < comboItems.Count; i++)
                {
                    if (!IsOptionalOrZeroPrice(comboItems[i]))
                    {
                        cnt++;
                    }
                }

                // A variant is recorded only when exactly three of its choices are paid items.
                // Placeholders (-1) and zero-price products are not counted, so a spec with two
                // paid steps and one free drink qualifies only if a third paid step is filled.
                if (cnt == 3)
                {
                    AddComboVariant(comboPrice, productsPrice, comboCode, size, comboItems, comboSteps);
                }
            }
        }

        /// <summary>
        /// Установить дефолтный шаг, выводимый при загрузке приложения.
        /// </summary>
        /// <param name="defaultScreen">Имя экрана по умолчанию.</param>
        private void SetDefaultScreen(string defaultScreen)
        {
            this.defaultScreen = defaultScreen;
            // At most one flag is set. A screen name other than these three sets none, and
            // ProcessCombos then lists no variants.
            this.defaultBreakfast = (this.defaultScreen == "Завтр");
            this.defaultLunch = (this.defaultScreen == "Обед");
            this.defaultNight = (this.defaultScreen == "Ночь");
        }

        /// <summary>
        /// Проверить дефолтный шаг на соответствие значениям Step.
        /// </summary>
        /// <param name="breakfast">Флаг завтрака.</param>
        /// <param name="lunch">Флаг обеда.</param>
        /// <param name="night">Флаг ночи.</param>
        /// <returns>true - дефолтное значение совпало с выбранным значением, false в противном случае.</returns>
        private bool IsComboDefaultScreenMatch(bool breakfast, bool lunch, bool night)
        {
            return (defaultBreakfast && breakfast || defaultLunch && lunch || defaultNight && night);
        }

        /// <summary>
        /// Сформировать список комбо.
        /// </summary>
        /// <param name="cat">Ценовая категория заказа.</param>
        public void ProcessCombos(string defaultScreen, ScreensContentClient comboScreenClient, PriceCategory cat = PriceCategory.Default)
        {
            SetDefaultScreen(defaultScreen);
            ComboDto[] combos = productsAndCombos.GetCombosByPriceCategory(cat);

            bool breakfast;
            bool lunch;
            bool night;

            var adcvm = GetCurrentAdvices();

            // Step names come from the advice entry of the current screen; they must be set before
            // enumeration because GetStepType reads them.
            if (adcvm != null)
            {
                comboStepName2 = adcvm.ComboStepName2;
                comboStepName3 = adcvm.ComboStepName3;
            }
            else
            {
                comboStepName2 = String.Empty;
                comboStepName3 = String.Empty;
            }

            ComboVariants.Clear();
            //Фрагмент для перебора возможных комбо и загрузки подходящих в лист комбо.
            foreach (var combo in combos)
            {
                foreach (var comboSizeWithPrice in combo.ComboSizeWithPrice)
                {
                    // Only the Middle and Big combo sizes from the settings are enumerated; other
                    // sizes are ignored.
                    if (comboSizeWithPrice.ComboSizeName == settings.Size.Middle || comboSizeWithPrice.ComboSizeName == settings.Size.Big)
                    {
                        comboScreenClient.GetComboType(combo.Code, comboSizeWithPrice.ComboSizeName, out breakfast, out lunch, out night);
                        // Only combos whose breakfast, lunch or night type matches the current
                        // default screen are expanded.
                        if (IsComboDefaultScreenMatch(breakfast,lunch, night))
                        {
                            RecListComboForSize(combo, comboSizeWithPrice.ComboSizeName, 0, 0, 0, combo.Code, new List<int>(), new List<StepType>());
                        }
                    }
                }
            }
            //Сортировка комбо по разнице цен - по убыванию.
            ComboVariants.Sort((x, y) => y.PriceDifference - x.PriceDifference);
            // Sized to the current variant list, because SearchCombos and SearchCombosStep clear
            // it. ProcessCombos must therefore run before either search.
            chooses = new int[ComboVariants.Count];
        }

        /// <summary>
        /// Инициализировать переменные для поиска возможных комбо к составу продукта в теущем "чеке".
        /// </summary>
        public void InitProducts()
        {
            // One counter slot per product sequence id; every array here is indexed by the same
            // ids as Prices. Call this before adding the products of each receipt.
            itemsCount = new int[productsAndCombos.Prices.Count];
            Array.Clear(itemsCount, 0, itemsCount.Length);

            itemsCount2 = new int[productsAndCombos.Prices.Count];
            Array.Clear(itemsCount2, 0, itemsCount2.Length);

            itemsParent = new int[productsAndCombos.Prices.Count];
            Array.Clear(itemsParent, 0, itemsParent.Length);

            itemsParentCountBefore = new int[productsAndCombos.Prices.Count];
            Array.Clear(itemsParentCountBefore, 0, itemsParentCountBefore.Length);

            usedChangedItems = 0;
        }

        /// <summary>
        /// Добавить продукт, входящий в возможное комбо.
        /// </summary>
        /// <param name="item">Продукт в системе Brarovo.Front.</param>
        /// <param name="amount">Количество добавляемых блюд.</param>
        /// <returns>Порядковый номер продукта.</returns>
        public int AddProduct(InternalItem item, int amount)
        {
            int sequenceId;
            ProductDto product;

            if (productsAndCombos.FindProductAndSequenceId(item.Article, item.Size,
                out product, out sequenceId))
            {
                itemsCount[sequenceId] += amount;
            }
            else
            {
                Log.Warn("Продукт в заказе с кодом {0} и размером {1} не найден в списке активных блюд.", item.Article, item.Size);
            }

            return sequenceId;
        }

        /// <summary>
        /// Добавить блюдо большего размера и позже привязать его к нужному 
        /// меньшему блюду и привязать его к нужному комбо.
        /// </summary>
        /// <param name="item">Продукт в системе Brarovo.Front.</param>
        /// <param name="size">Размер продукта в системе Brarovo.Front.</param>
        /// <param name="parentId">Идентификатор продукта, для привязки в комбо.</param>
        public void AddBiggerSize(InternalItem item, string size, int parentId)
        {
            int sequenceId;
            ProductDto product;
            if (productsAndCombos.FindProductAndSequenceId(item.Article, size,
                out product, out sequenceId))
            {
                // Marks that the larger size may replace the product identified by parentId; only
                // one such replacement is taken per search.
                itemsCount2[sequenceId] = 1;
                itemsParent[sequenceId] = parentId;
            }
            else
            {
                Log.Warn("Продукт в заказе с кодом {0} и размером {1} не найден в списке активных блюд.", item.Article, item.Size);
            }
        }

        /// <summary>
        /// Проверка на возможность не найденного блюда быть пустым.
        /// </summary>
        /// <param name="item">Проверяемый продукт.</param>
        /// <returns>true - продукт может быть пустым, false - продукт обязывает быть правильным.</returns>
        private bool IsOptionalOrZeroPrice(int item)
        {
            // -1 marks a placeholder for a step not offered in the combo size. Zero-price products
            // are treated the same way and are never reserved.
            return item == -1 || productsAndCombos.Prices[item] == 0;
        }

        /// <summary>
        /// Проверяет возможность использования блюда нужного размера на место отсутствующего блюда.
        /// </summary>
        /// <param name="choose">Блюдо отсутсвующее в необходимом размере в "чеке".</param>
        /// <returns>true - блюдо найдено и можно использовать, false - нет</returns>
        private bool IsTakeBiggerSizePossible(int choose)
        {
            // At most one item per search may be covered by upsizing. The larger size must have
            // been registered with AddBiggerSize, and its smaller parent must still be unreserved
            // in the receipt.
            return usedChangedItems < 1 && itemsCount2[choose] > 0 && itemsCount[itemsParent[choose]] > 0;
        }

        /// <summary>
        /// Проверить, наличие блюда в "чеке".
        /// </summary>
        /// <param name="choose">Проверяемый продукт.</param>
        /// <returns>true - блюдо найдено, false - блюдо отсутствует.</returns>
        private bool IsTakePossible(int choose)
        {
            return (IsOptionalOrZeroPrice(choose) ||
                (itemsCount[choose] > 0) || IsTakeBiggerSizePossible(choose));
        }

        /// <summary>
        /// Резервирование блюда или бновременное резервирование блюда и его размера,
        /// при том случае, если размер найден, а блюдо отсутствует.
        /// </summary>
        /// <param name="choose">Продукт.</param>
        /// <param name="parentId">Продукт родителя.</param>
        private void TakeChoose(int choose, ref int parentId)
        {
            if (!IsOptionalOrZeroPrice(choose))
            {
                if (itemsCount[choose] > 0)
                {
                    itemsCount[choose]--;
                }
                else
                {
                    // The smaller parent item is consumed in place of the missing larger one. Its
                    // count before the decrement is stored so ReturnChoose can recognise this
                    // substitution when rolling back.
                    parentId = itemsParent[choose];
                    usedChangedItems++;
                    itemsCount2[choose]--;
                    itemsParentCountBefore[choose] = itemsCount[itemsParent[choose]];
                    itemsCount[itemsParent[choose]]--;
                }
            }
        }

        /// <summary>
        /// Возвращение резервирования блюда или бновременное возвращение резервирования блюда и его размера.
        /// </summary>
        /// <param name="choose">Продукт.</param>
        private void ReturnChoose(int choose)
        {
            if (!IsOptionalOrZeroPrice(choose))
            {
                // Tells a substitution rollback from a plain one. A non-zero stored count that is
                // exactly one above the parent's current count means TakeChoose took the parent
                // for this choice.
                if (itemsParentCountBefore[choose] != 0 && itemsCount[itemsParent[choose]] + 1 == itemsParentCountBefore[choose])
                {
                    itemsCount[itemsParent[choose]]++;
                    itemsParentCountBefore[choose] = 0;
                    itemsCount2[choose]++;
                    usedChangedItems--;
                }
                else
                {
                    itemsCount[choose]++;
                }
            }
        }

        /// <summary>
        /// Обработка комбо с целью зарезервирования блюд.
        /// </summary>
        /// <param name="comboVariant">Возможный вариант комбо.</param>
        /// <param name="parentId">Продукт родителя, при нахождении блюда большего размера.</param>
        /// <returns>true - все пункты выделены, false - пункты не выделены.</returns>
        private bool TakeItemsBiggerSize(ComboVariant comboVariant, out int parentId)
        {
            parentId = -1;

            bool ok;
            int i = 0;

            for (; i < comboVariant.ComboChoices.Count; i++)
            {
                if (IsTakePossible(comboVariant.ComboChoices[i]))
                {
                    TakeChoose(comboVariant.ComboChoices[i], ref parentId);
                }
                else
                {
                    break;
                }
            }

            // Success means every choice was reserved. On success the reservations are kept, so
            // the receipt counters stay reduced after the search returns.
            ok = (i == comboVariant.ComboChoices.Count);

            if (!ok)
            {
                // On failure, only the choices already taken are released, in reverse order, so
                // the counters return to their state before this variant was tried.
                for (i--; i >= 0; i--)
                {
                    ReturnChoose(comboVariant.ComboChoices[i]);
                }
            }

            return ok;
        }

        /// <summary>
        /// Проверка блюда на соответствие шагу или проверка комбо на невыделенные шаги.
        /// </summary>
        /// <param name="step1">Шаг первый, выделен.</param>
        /// <param name="step2">Шаг второй, выделен.</param>
        /// <param name="step3">Шаг третий, выделен.</param>
        /// <param name="stepType">Тип шага.</param>
        /// <returns>true - блюдо соответствует шагу или шаги не выделены, false - соответствие не найдено.</returns>
        private bool IsTakeAbsentStepPossible(bool step1, bool step2, bool step3, StepType stepType)
        {
            // A missing item can stand in for a step only while no step has been marked missing
            // yet. So at most one step per variant may be absent, and only a step typed First,
            // Second or Third.
            return (!step1 && !step2 && !step3 && (stepType == StepType.First || stepType == StepType.Second || stepType == StepType.Third));
        }

        /// <summary>
        /// Проверка блюда на наличие его в пачечке, либо на возможность удовлетворить шаг.
        /// </summary>
        /// <param name="choose">Проверяемое блюдо.</param>
        /// <param name="step1">Шаг первый, выделен.</param>
        /// <param name="step2">Шаг второй, выделен.</param>
        /// <param name="step3">Шаг третий, выделен.</param>
        /// <param name="stepType">Тип шага.</param>
        /// <returns></returns>
        private bool IsTakeStepPossible(int choose, bool step1, bool step2, bool step3, StepType stepType)
        {
            return (IsOptionalOrZeroPrice(choose) ||
                (itemsCount[choose] > 0) || IsTakeAbsentStepPossible(step1, step2, step3, stepType));
        }

        /// <summary>
        /// Обработка выделения пунктов и шагов комбо.
        /// </summary>
        /// <param name="choose">Выделяемое блюдо.</param>
        /// <param name="stepType">Тип выделяемого шага.</param>
        /// <param name="step1">Шаг первый, выделен.</param>
        /// <param name="step2">Шаг второй, выделен.</param>
        /// <param name="step3">Шаг третий, выделен.</param>
        private void TakeStepChoose(int choose, StepType stepType, ref bool step1,
            ref bool step2, ref bool step3)
        {
            if (!IsOptionalOrZeroPrice(choose))
            {
                if (itemsCount[choose] > 0)
                {
                    itemsCount[choose]--;
                }
                else
                {
                    // The item is not in the receipt; instead of reserving it, the step it belongs
                    // to is marked as the one the cashier should add.
                    if (stepType == StepType.First)
                    {
                        step1 = true;
                    }
                    else if (stepType == StepType.Second)
                    {
                        step2 = true;
                    }
                    else if (stepType == StepType.Third)
                    {
                        step3 = true;
                    }
                }
            }
        }

        /// <summary>
        /// Освобождение зарезервированных для комбо пунктов и шагов комбо.
        /// </summary>
        /// <param name="choose">Включаемое в комбо блюдо.</param>
        /// <param name="stepType">Тип шага.</param>
        /// <param name="step1">Шаг первый, выделен.</param>
        /// <param name="step2">Шаг второй, выделен.</param>
        /// <param name="step3">Шаг третий, выделен.</param>
        private void ReturnStepChoose(int choose, StepType stepType, ref bool step1,
            ref bool step2, ref bool step3)
        {
            if (!IsOptionalOrZeroPrice(choose))
            {
                // Undoes a step flag that TakeStepChoose set for a missing item. Otherwise the
                // item was really reserved and its count is restored.
                if (step1 && stepType == StepType.First)
                {
                    step1 = false;
                }
                else if (step2 && stepType == StepType.Second)
                {
                    step2 = false;
                }
                else if (step3 && stepType == StepType.Third)
                {
                    step3 = false;
                }
                else
                {
                    itemsCount[choose]++;
                }
            }
        }

        /// <summary>
        /// Обработка комбо с целью зарезервирования блюд и шагов в комбо.
        /// </summary>
        /// <param name="comboVariant">Вариант комбо.</param>
        /// <param name="step1">Шаг первый, выделен.</param>
        /// <param name="step2">Шаг второй, выделен.</param>
        /// <param name="step3">Шаг третий, выделен.</param>
        /// <returns>true - блюда и шаги выделены, false - все либо отдельные шаги и блюда не выделены.</returns>
        private bool TakeItemsStep(ComboVariant comboVariant, out bool step1, out bool step2, out bool step3)
        {
            step1 = false;
            step2 = false;
            step3 = false;
            bool ok;
            int i = 0;
            for (; i < comboVariant.ComboChoices.Count; i++)
            {
                if (IsTakeStepPossible(comboVariant.ComboChoices[i], step1, step2, step3, comboVariant.ComboSteps[i]))
                {
                    TakeStepChoose(comboVariant.ComboChoices[i], comboVariant.ComboSteps[i], ref step1,
                    ref step2, ref step3);
                }
                else
                {
                    break;
                }
            }

            ok = (i == comboVariant.ComboChoices.Count);

            if (!ok)
            {
                // Releases reservations and step flags of the choices taken so far, newest first,
                // before the next variant is tried.
                for (i--; i >= 0; i--)
                {
                    ReturnStepChoose(comboVariant.ComboChoices[i], comboVariant.ComboSteps[i],
                    ref step1, ref step2, ref step3);
                }
            }

            return ok;
        }

        /// <summary>
        /// Поиск комбо для сформированного "чека".
        /// </summary>
        /// <param name="name">Выводимая в лог информация.</param>
        /// <returns>Возможность составить комбо с предложением изменить размер некоторых блюд.</returns>
        public bool SearchCombos(out string name)
        {
            int i = 0;
            int parentId = -1;
            Array.Clear(chooses, 0, chooses.Length);
            name = String.Empty;

            for (; i < ComboVariants.Count; i++)
            {
                // A combo the receipt makes as it is names no smaller product: its items stay
                // reserved and the search goes on for one that needs a size change.
                if (TakeItemsBiggerSize(ComboVariants[i], out parentId) && parentId >= 0)
                {
                    break;
                }
            }

            if (i < ComboVariants.Count)
            {
                string parent = productsAndCombos.FindProductBySequenceId(parentId);
                var adcvm = GetCurrentAdvices();
                if (adcvm != null)
                {
                    name = adcvm.HintToChangeSize;
                    // Every "%" in the configured hint is replaced with the name of the smaller
                    // product the upsize would replace.
                    name = name?.Replace("%", parent);
                }
            }

            // A missing screen entry or an empty hint falls back to the shared "advice missing"
            // text, so callers never receive an empty name.
            if (String.IsNullOrEmpty(name))
            {
                name = InternalMessage.AdviceMissing;
            }

            return i < ComboVariants.Count;
        }

        /// <summary>
        /// Поиск комбо на основе шагов.
        /// </summary>
        /// <param name="name">Выводимая в лог информация.</param>
        /// <returns>Для удовлетворения комбо необходимо добваить эти шаги.</returns>
        public bool SearchCombosStep(out string name)
        {
            int i = 0;
            bool step1 = false;
            bool step2 = false;
            bool step3 = false;
            Array.Clear(chooses, 0, chooses.Length);
            name = String.Empty;

            for (; i < ComboVariants.Count; i++)
            {
                if (TakeItemsStep(ComboVariants[i], out step1,
                    out step2, out step3))
                {
                    break;
                }
            }

            if (i < ComboVariants.Count)
            {
                var adcvm = GetCurrentAdvices();
                if (adcvm != null)
                {
                    // Only one hint is shown. Step 1 takes priority over step 2, and step 2 over
                    // step 3, although at most one flag can be set.
                    if (step1)
                    {
                        name = adcvm.HintForComboStep1;
                    }
                    else if (step2)
                    {
                        name = adcvm.HintForComboStep2;
                    }
                    else if (step3)
                    {
                        name = adcvm.HintForComboStep3;
                    }
                }
            }

            if (String.IsNullOrEmpty(name))
            {
                name = InternalMessage.AdviceMissing;
            }

            return i < ComboVariants.Count;
        }

        /// <summary>
        /// Искать продукт.
        /// </summary>
        /// <param name="code">Код продукта.</param>
        /// <param name="size">Размер продукта.</param>
        /// <returns>true - продукт найден, false - продукт отсутствует.</returns>
        private bool IsProductExist(string code, string size)
        {
            int sequenceId;
            ProductDto productDto;
            // The product must both exist in the catalogue and still have an unreserved count in
            // the receipt.
            return productsAndCombos.FindProductAndSequenceId(code, size, out productDto, out sequenceId)
                && itemsCount[sequenceId] > 0;
        }

        /// <summary>
        /// Проверка наличия всех необходимых продуктов.
        /// </summary>
        /// <returns>true - продукт найден, false - продукт отсутствует.</returns>
        public bool IsAllAdditionalProductsExist(string defaultScreen, ScreensContentClient screensContentClient)
        {
            bool found = true;
            int i = 0;

            // Stops at the first missing product or when the client reports no more entries. A
            // screen with no additional products yields true.
            while (screensContentClient.GetAdditionalProduct(defaultScreen, i, out string article, out string size) &&
                found)
            {
                found = IsProductExist(article, size);
                i++;
            }

            return found;
        }

        /// <summary>
        /// Получить сообщения, отображаемые на экране для операторов.
        /// </summary>
        /// <returns>Текущие сообщения для операторов.</returns>
        private AdviceMessages GetCurrentAdvices()
        {
            AdviceMessages advices = null;

            int cc;
            // Returns the first entry whose screen name equals the default screen exactly; names
            // are compared case-sensitively.
            for(cc=0;(cc<AdviceMessages.Count)&&(AdviceMessages[cc].ScreenName!=defaultScreen);cc++)
            {
            }
            if(cc<AdviceMessages.Count)
            {
                advices=AdviceMessages[cc];
            }
            return advices;
        }

        /// <summary>
        /// Подсказка на выбор продуктов.
        /// </summary>
        /// <param name="screenName">Имя экрана для перехода.</param>
        /// <returns>Подсказка на выбор продуктов.</returns>
        public string ThirdAdvice(out string screenName)
        {
            string advice = String.Empty;
            screenName = String.Empty;

            var adcvm = GetCurrentAdvices();
            if (adcvm != null)
            {
                advice = adcvm.HintForFourthChoice;
                screenName = adcvm.ScreenToGo;
            }

            // The screen name may stay empty even when a hint is returned.
            if (String.IsNullOrEmpty(advice))
            {
                advice = InternalMessage.AdviceMissing;
            }

            return advice;
        }

        /// <summary>
        /// Подсказка на выбор десерта.
        /// </summary>
        /// <returns>Подсказка на выбор десерта.</returns>
        public string ForthAdvice()
        {
            string advice = String.Empty;

            var adcvm = GetCurrentAdvices();
            if (adcvm != null)
            {
                advice = adcvm.HintForDesserts;
            }

            if (String.IsNullOrEmpty(advice))
            {
                advice = InternalMessage.AdviceMissing;
            }

            return advice;
        }

        /// <summary>
        /// Наличие сообщений выбраннного экрана.
        /// </summary>
        /// <returns>true - совпадения имени экрана по умолчанию в настройках и в файле,
        /// false - экран по умолчанию в настройках и в файле не совпадает.</returns>
        public bool IsAdvicesExist()
        {
            return GetCurrentAdvices() != null;
        }

        /// <summary>
        /// Подсказка на выбор детского комбо.
        /// </summary>
        /// <returns>Подсказка на выбор детского комбо.</returns>
        public string KidsComboAdvice()
        {
            string advice = InternalMessage.AdviceMissing;

            var adcvm = GetCurrentAdvices();
            // Falls back to the "advice missing" text when there is no entry for the screen or its
            // kids hint is empty.
            if (adcvm != null && !String.IsNullOrEmpty(adcvm.HintForKidsCombo))
            {
                advice = adcvm.HintForKidsCombo;
            }

            return advice;
        }

        /// <summary>
        /// Получить сообщение по умолчанию об отсутствии подсказок.
        /// </summary>
        /// <returns>Подсказки для продолжения или изиенения заказа получить не удалось.</returns>
        public string GetAdviceMissingMessage()
        {
            return InternalMessage.AdviceMissing;
        }
    }
}
