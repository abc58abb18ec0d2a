using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Models;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BusinessLogicComponent.Controller
{
    /// <summary>
    /// Логика описания комбо-наборов, расчета количества доступных наборов и их сборки.
    /// </summary>
    public class AutoCombos
    {
        /// <summary>
        /// Built once per instance and reused for every take check; the matcher itself holds no
        /// state between calls.
        /// </summary>
        private readonly ComboItemMatcher comboItemMatcher;

        /// <summary>
        /// Множество комбо-наборов, которые следует рассмотреть для выбора до наиболее оптимального.
        /// </summary>
        readonly List<ComboVariant> comboVariants = new List<ComboVariant>();

        /// <summary>
        /// Текущее количество предложенных комбо-наборов для каждого быстрого блюда.
        /// </summary>
        int[] itemsCount = Array.Empty<int>();

        /// <summary>
        /// Статусы количества пользовательского выбора каждого комбо-набора.
        /// </summary>
        int[] chooses = Array.Empty<int>();

        /// <summary>
        /// Индекс комбо-набора, с которого следует начать поиск.
        /// </summary>
        int firstCombo;

        /// <summary>
        /// Глобальные настройки сервера
        /// </summary>
        private readonly Settings settings;

        private readonly NLog.ILogger log;

        private readonly ProductsAndCombos productsAndCombos;

        /// <summary>
        /// Keyed by product sequence id; each entry is one unit of that dish, so an order line with
        /// amount 3 adds three entries.
        /// </summary>
        private Dictionary<int, List<AvailableInternalItem>> uncombinedDishes = new Dictionary<int, List<AvailableInternalItem>>();

        /// <summary>
        /// Acts as a stack: every successful take check pushes one template and a failed combo pops
        /// them back in reverse order.
        /// </summary>
        private readonly List<ComboStepTemplate> comboTemplates = new List<ComboStepTemplate>();

        /// <summary>
        /// Reset to false by InitProducts; nothing in this class reads or sets it afterwards.
        /// </summary>
        public bool ConfirmStatus { get; set; }

        public AutoCombos(Settings settings, NLog.ILogger log, ProductsAndCombos productsAndCombos)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.productsAndCombos = productsAndCombos ?? throw new ArgumentNullException(nameof(productsAndCombos));

            comboItemMatcher = new ComboItemMatcher();
        }

        /// <summary>
        /// Определяет, что этот шаг комбо-набора доступен для выбранного комбо-набора с указанным размером
        /// </summary>
        /// <param name="group">определение шага комбо-набора</param>
        /// <param name="size">размер комбо-набора</param>
        /// <returns>True, если этот шаг доступен, иначе - false</returns>
        private bool IsComboStepApplicable(ComboGroupDto group, string size)
        {
            // Если размер не указан, то это фиксированная группа, которая всегда присутствует в наборе.
            if (group.AvailableInSizes.Count == 0) return true;

            // Every size is scanned even after a match; a duplicate size in the list changes
            // nothing.
            var canTakeInSize = false;

            // проверка наличия шага комбо-набора в данном размере
            foreach (var availableSize in group.AvailableInSizes)
            {
                if (size == availableSize)
                {
                    canTakeInSize = true;
                }
            }

            return canTakeInSize;
        }

        /// <summary>
        /// Добавление комбо-набора к списку возможных вариантов.
        /// </summary>
        /// <param name="comboPrice">цена комбо-набора</param>
        /// <param name="productsPrice">сумма цен быстрых блюд из состава</param>
        /// <param name="comboCode">код комбо-набора</param>
        /// <param name="comboSize">размер комбо-набора</param>
        /// <param name="comboItems">набор индексов блюд комбо-набора</param>
        /// <param name="comboItemsForbiddenModifiers">запрещённые модификации для блюд комбо набора</param>
        /// <param name="incorrectComboVariants">Варианты комбо, которые невозможно применить из-за некорректной цены.</param>
        private void AddComboVariant(int comboPrice, int productsPrice, string comboCode,
            string comboSize, in List<int> comboItems, in List<string[]> comboItemsForbiddenModifiers, in List<ComboVariant> incorrectComboVariants)
        {
            // Positive means the combo is cheaper than its dishes bought separately, e.g. dishes
            // 500 and combo 420 give 80.
            var priceDifference = productsPrice - comboPrice;
            var comboVariant = new ComboVariant()
            {
                ComboCode = comboCode,
                ComboSize = comboSize,
                PriceDifference = priceDifference
            };

            // ForbiddenModifiers and ComboChoices are filled step by step in the same order, so
            // index N in both refers to the same combo step.
            comboVariant.ForbiddenModifiers.AddRange(comboItemsForbiddenModifiers);
            // The shared recursion lists are copied here because the caller keeps changing them
            // after this call.
            comboVariant.ComboChoices.AddRange(comboItems);

            // пропускаем некорректные варианты комбо, стоимость которых
            // больше или равна сумме быстрых блюд
            if (priceDifference > 0)
            {
                comboVariants.Add(comboVariant);
                return;
            }

            // A zero or negative saving is only kept so it can be logged; these variants are never
            // proposed.
            incorrectComboVariants.Add(comboVariant);
        }

        /// <summary>
        /// Проверка доступности элемента комбо-набора для размера выбранного набора.
        /// </summary>
        /// <param name="productSizeMap">элемент комбо-набора</param>
        /// <param name="comboSize">размер комбо-набора</param>
        /// <returns>True - если доступен, иначе - false</returns>
        private bool IsSizeApplicableForCombo(ComboSizeMapItemDto productSizeMap, string comboSize)
        {
            // An empty combo size on the size map entry means the entry applies to every combo
            // size.
            if (productSizeMap.ComboSize == comboSize || string.IsNullOrEmpty(productSizeMap.ComboSize))
            {
                // Если быстрое блюдо активно, проверяем его номер в последовательности
                if (productSizeMap.Active)
                {
                    // A negative sequence id marks a product without a place in the dish list and
                    // excludes it from the combo.
                    return productSizeMap.SequenceId >= 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Рекурсивная функция сбора комбо-наборов для шага из определения родительского набора
        /// </summary>
        /// <param name="spec">определение комбо</param>
        /// <param name="size">размер комбо</param>
        /// <param name="step">шаг комбо</param>
        /// <param name="comboPrice">цена комбо</param>
        /// <param name="productsPrice">цена продуктов комбо</param>
        /// <param name="comboCode">код комбо-набора</param>
        /// <param name="comboItems">список индексов блюд комбо-набора</param>
        /// <param name="forbiddenModifiers">список запрещённых модификаторов</param>
        /// <param name="incorrectComboVariants">список некорректных вариантов комбо</param>
        private void RecListComboForSizeAndStep(ComboDto spec, string size, int step, int comboPrice, int productsPrice, string comboCode,
            in List<int> comboItems, in List<string[]> forbiddenModifiers, in List<ComboVariant> incorrectComboVariants)
        {
            // Precondition: step is below VariableGroups.Count, which RecListComboForSize checks
            // before calling here.
            var stepGroup = spec.VariableGroups[step];

            if (IsComboStepApplicable(stepGroup, size))
            {
                foreach (var stepProduct in stepGroup.Products)
                {
                    // One product can yield several variants when several of its size map entries
                    // fit this combo size.
                    var productSizeSet = stepProduct.SizeMap.Where(sizes => IsSizeApplicableForCombo(sizes, size));

                    foreach (var productSize in productSizeSet)
                    {
                        comboItems.Add(productSize.SequenceId);
                        forbiddenModifiers.Add(stepProduct.ForbiddenModifiersCodes);

                        // The combo price adds the size map price while the products price adds
                        // the dish list price at the same sequence id; their difference becomes
                        // the saving.
                        RecListComboForSize(spec, size, step + 1, comboPrice + productSize.Price, productsPrice + productsAndCombos.Prices[productSize.SequenceId],
                            comboCode, comboItems, forbiddenModifiers, incorrectComboVariants);

                        // Backtracking: the step pushed above is popped so the next product starts
                        // from the same prefix.
                        comboItems.RemoveAt(comboItems.Count - 1);
                        forbiddenModifiers.RemoveAt(forbiddenModifiers.Count - 1);
                    }
                }
            }
            else
            {
                // A step not offered in this size is recorded as -1, which keeps step indices
                // aligned with the group indices; -1 is later treated as needing no dish.
                comboItems.Add(-1);
                forbiddenModifiers.Add(Array.Empty<string>());

                RecListComboForSize(spec, size, step + 1, comboPrice, productsPrice, comboCode, comboItems, forbiddenModifiers, incorrectComboVariants);

                comboItems.RemoveAt(comboItems.Count - 1);
                forbiddenModifiers.RemoveAt(forbiddenModifiers.Count - 1);
            }
        }

        /// <summary>
        /// Рекурсивная функция сбора комбо-наборов для размера из определения родительского набора
        /// </summary>
        /// <param name="comboSpecification">определение комбо</param>
        /// <param name="comboSize">размер комбо-набора</param>
        /// <param name="comboStep">комбо шаг</param>
        /// <param name="comboPrice">цена комбо</param>
        /// <param name="productsPrice">цена продуктов комбо</param>
        /// <param name="comboCode">код комбо-набора</param>
        /// <param name="variantItems">список блюд комбо-набора</param>
        /// <param name="variantItemsForbiddenModifiers">список запрещённых модификаторов</param>
        /// <param name="incorrectComboVariants">список некорректных вариантов комбо</param>
        private void RecListComboForSize(ComboDto comboSpecification, string comboSize, int comboStep, int comboPrice, int productsPrice, string comboCode,
            in List<int> variantItems, in List<string[]> variantItemsForbiddenModifiers, in List<ComboVariant> incorrectComboVariants)
        {
            // Recursion depth equals the number of variable groups; once every group has a choice
            // the variant is complete.
            if (comboStep < comboSpecification.VariableGroups.Count)
            {
                RecListComboForSizeAndStep(comboSpecification, comboSize, comboStep, comboPrice, productsPrice, comboCode,
                    variantItems, variantItemsForbiddenModifiers, incorrectComboVariants);
            }
            else
            {
                // The variant count is the product of choices per step, e.g. 3 drinks by 4 sides
                // gives 12 variants for one size.
                AddComboVariant(comboPrice, productsPrice, comboCode, comboSize, variantItems, variantItemsForbiddenModifiers, incorrectComboVariants);
            }
        }

        /// <summary>
        /// Функция перебора всех комбо-наборов из определения
        /// </summary>
        /// <param name="comboScreenClient">описание экранов комбо</param>
        public void ProcessCombos(ScreensContentClient comboScreenClient)
        {
            // Variants are always built from the default price category, whatever category the
            // order uses.
            var combos = productsAndCombos.GetCombosByPriceCategory(PriceCategory.Default);

            // Only the valid list is cleared; chooses is rebuilt at the end so both stay the same
            // length.
            comboVariants.Clear();

            var incorrectComboVariants = new List<ComboVariant>();

            foreach (var comboSpecification in combos)
            {
                var comboSizes = comboSpecification.ComboSizeWithPrice.Select(sizeWithPrice => sizeWithPrice.ComboSizeName);

                // перебор всех доступных размеров комбо-наборов
                foreach (var comboSize in comboSizes)
                {
                    comboScreenClient.GetComboType(comboSpecification.Code, comboSize, out var isCombo, out var isSetCombo, out var isPinnedCombo);

                    // A small size combo is kept even when no screen shows it if small combo
                    // proposals are enabled in settings.
                    var isSmallSetCombo = settings.Common.SmallComboAutoAssemblingProposalEnabled &&
                                          comboSize == settings.Size.Small;

                    // Если комбо-набор не найден на экранах, то пропускаем его.
                    if (!isCombo && !isSetCombo && !isPinnedCombo && !isSmallSetCombo)
                    {
                        log.Debug("The combo set with code {@ComboCode} and size {@ComboSize} is not found in the screens.", comboSpecification.Code, comboSize);
                        continue;
                    }

                    var comboSizeForAssembling = comboSize;
                    var comboStep = 0;
                    var comboPrice = 0;
                    var productsPrice = 0;
                    var comboCode = comboSpecification.Code;
                    var variantItems = new List<int>();
                    var forbiddenModifiers = new List<string[]>();

                    // Запускаем рекурсивную функцию для выбранного комбо-набора и размера комбо
                    RecListComboForSize(comboSpecification, comboSizeForAssembling, comboStep, comboPrice, productsPrice, comboCode,
                        variantItems, forbiddenModifiers, incorrectComboVariants);
                }
            }

            // The debug check comes first so the list is not serialised when debug logging is off.
            if (log.IsDebugEnabled
                && incorrectComboVariants.Any())
            {
                log.Debug("The next combo sets are not included in the auto-combos package due to incorrect pricing. {@ComboSets}", incorrectComboVariants);
            }

            // упорядочиваем все варианты комбо по убыванию размера выгоды
            comboVariants.Sort((x, y) => y.PriceDifference - x.PriceDifference);

            // инициализируем структуру для хранения выбора количества разных комбо-наборов
            chooses = new int[comboVariants.Count];
        }

        /// <summary>
        /// Подготовка структур для работы с продуктами.
        /// </summary>
        public void InitProducts()
        {
            // инициализация массива с количеством каждого быстрого блюда
            itemsCount = new int[productsAndCombos.Prices.Count];
            // A newly created array is already zero; this clear has no effect.
            Array.Clear(itemsCount, 0, itemsCount.Length);

            uncombinedDishes = new Dictionary<int, List<AvailableInternalItem>>(productsAndCombos.Prices.Count);

            // GetCombo walks forward from firstCombo, so it is reset to start a new order from the
            // first variant.
            firstCombo = 0;
            this.ConfirmStatus = false;
        }

        /// <summary>
        /// Добавление продукта в структуры управления
        /// </summary>
        /// <param name="item">блюдо из заказа</param>
        public void AddProduct(InternalItem item)
        {
            // Order lines without a matching active dish are logged and left out of any combo.
            if (productsAndCombos.FindProductAndSequenceId(item.Article, item.Size, out var product, out var sequenceId))
            {
                // Precondition: InitProducts has sized itemsCount to the current dish list,
                // otherwise this index can go out of range.
                itemsCount[sequenceId] += item.Amount;

                if (!uncombinedDishes.ContainsKey(sequenceId))
                {
                    uncombinedDishes[sequenceId] = new List<AvailableInternalItem>();
                }

                for (var i = 0; i < item.Amount; i++)
                {
                    uncombinedDishes[sequenceId].Add(new AvailableInternalItem
                    {
                        SequenceId = sequenceId,
                        Modifiers = item.GetModifiersCodes()
                    });
                }
            }
            else
            {
                log.Warn("Product in order with code {0} and size {1} not found in the list of active dishes.", item.Article, item.Size);
            }
        }

        private bool IsOptionalOrZeroPrice(int item)
        {
            // Steps missing in this size or dishes priced at zero are treated as always available
            // and never use up dish units.
            return item == -1 || productsAndCombos.Prices[item] == 0;
        }

        /// <summary>
        /// Резервирование блюд для комбо-набора по номеру. 
        /// </summary>
        /// <param name="comboVariant">Комбо набор</param>
        /// <returns>true - для комбо набора имеются все подходящие блюда, false - нет всех подходящих блюд</returns>
        private bool TakeItems(ComboVariant comboVariant)
        {
            int choiceId = 0;
            var satisfyingMatches = new List<ComboItemMatchingResult>();
            // matchingResult is not reset between steps, so after an optional step the previous
            // step's result can be added again.
            ComboItemMatchingResult matchingResult = null;

            while (choiceId < comboVariant.ComboChoices.Count &&
                    (IsOptionalOrZeroPrice(comboVariant.ComboChoices[choiceId])
                     || IsTakePossible(comboVariant, choiceId, out matchingResult)))
            {
                var itemSequenceId = comboVariant.ComboChoices[choiceId];

                // Units are taken one at a time so a later step asking for the same dish sees the
                // lowered count.
                if (!IsOptionalOrZeroPrice(itemSequenceId)) itemsCount[itemSequenceId]--;

                if (matchingResult != null)
                {
                    satisfyingMatches.Add(matchingResult);
                }

                choiceId++;
            }

            // Every step was satisfied only when the loop got past the last step.
            var comboYetMatched = choiceId == comboVariant.ComboChoices.Count;

            if (comboYetMatched)
            {
                // Matches are applied only when the whole combo is accepted, so a partial combo
                // leaves no dishes linked to a template.
                if (satisfyingMatches.Any())
                {
                    foreach (var result in satisfyingMatches)
                    {
                        ApplyMatchingResult(result);
                    }
                }
            }
            else
            {
                //if combo is unsuitable - available items counter and templates are returned to the original state
                choiceId--;

                for (; choiceId >= 0; choiceId--)
                {

                    if (!IsOptionalOrZeroPrice(comboVariant.ComboChoices[choiceId]))
                    {
                        itemsCount[comboVariant.ComboChoices[choiceId]] += 1;
                        // Each non optional step pushed exactly one template in IsTakePossible, so
                        // the pops mirror those pushes.
                        comboTemplates.RemoveAt(comboTemplates.Count - 1);
                    }
                }
            }

            return comboYetMatched;
        }

        /// <summary>
        /// Проверка возможности резервирования блюда для комбо-набора по шаблону.
        /// </summary>
        /// <param name="comboVariant">Вариант комбо</param>
        /// <param name="comboStep">Шаг в варианте комбо</param>
        /// <param name="matchingResult">Результат соответствия блюд для шаблонов после добавления нового шаблона.</param>
        /// <returns></returns>
        private bool IsTakePossible(ComboVariant comboVariant, int comboStep, out ComboItemMatchingResult matchingResult)
        {
            matchingResult = null;
            var itemSequenceId = comboVariant.ComboChoices[comboStep];

            //Если количество блюд меньше 1 - не требуются проверки
            if (itemsCount[itemSequenceId] < 1) return false;

            //Если отсутствуют блюда такого типа в локальном заказе - не требуются проверки
            if (!uncombinedDishes.TryGetValue(itemSequenceId, out var currentItemDishes))
                return false;

            //Если нет блюд соответствующего типа в заказе
            if (currentItemDishes.Count == 0)
                return false;

            var comboStepTemplate = new ComboStepTemplate
            {
                ComboVariantId = comboVariant.Id,
                ComboStep = comboStep,
                ItemSequenceId = itemSequenceId,
                ForbiddenModifiers = comboVariant.ForbiddenModifiers[comboStep]
            };

            // Every template still active for this dish type is matched again with the new one, so
            // an earlier combo's claims are respected when the new template picks dishes.
            var criteriaForMatching = comboTemplates.Where(t => t.ItemSequenceId == itemSequenceId)
                .ToList()
                .Append(comboStepTemplate)
                .ToList();

            //Формирование комбинации блюд для текущего поиска
            matchingResult = this.comboItemMatcher.Calculate(currentItemDishes, criteriaForMatching);

            //Все шаблоны должны быть сопоставлены с блюдами
            if (matchingResult.Count >= criteriaForMatching.Count)
            {
                comboTemplates.Add(comboStepTemplate);
                return true;
            }

            return false;
        }

        private void ApplyMatchingResult(ComboItemMatchingResult result)
        {
            foreach (var t in comboTemplates)
            {
                // Templates outside this dish type are missing from the result and keep their
                // earlier match.
                if (result.Matchings.TryGetValue(t.Id, out Guid availableItemId))
                {
                    t.MatchWithItem(availableItemId);
                }
            }

            var innerOrderDishes = uncombinedDishes.Values.SelectMany(dish => dish);

            foreach (var dish in innerOrderDishes)
            {
                if (result.ReverseMatchings.TryGetValue(dish.Id, out Guid templateId))
                {
                    // Dishes are matched again across all templates each time, so a dish may move
                    // to a different template than it had before.
                    dish.MatchingComboTemplateId = templateId;
                }
            }
        }

        /// <summary>
        /// Поиск доступных комбо-наборов для данного локального заказа
        /// </summary>
        private void RecSearchCombos(int comboSearchIndex)
        {
            // Greedy: variants are sorted by falling saving, each is taken as many times as
            // possible, and the search then moves on without backtracking.
            if (comboSearchIndex >= comboVariants.Count)
                return;

            while (comboSearchIndex < comboVariants.Count && !TakeItems(comboVariants[comboSearchIndex]))
            {
                comboSearchIndex++;
            }

            if (comboSearchIndex >= comboVariants.Count)
                return;

            chooses[comboSearchIndex]++;

            while (TakeItems(comboVariants[comboSearchIndex]))
            {
                chooses[comboSearchIndex]++;
            }

            RecSearchCombos(comboSearchIndex + 1);
        }

        /// <summary>
        /// Подсчет блюд, занятых под комбо-наборы.
        /// </summary>
        /// <returns>true - есть предложение по комбо, false - нет</returns>
        private bool CheckComboAndSumItems()
        {
            var result = false;
            // After the search itemsCount is rebuilt to hold units used by combos, not units still
            // free.
            Array.Clear(itemsCount, 0, itemsCount.Length);

            for (var comboSequence = 0; comboSequence < comboVariants.Count; comboSequence++)
            {
                if (chooses[comboSequence] <= 0)
                    continue;

                foreach (var itemReference in comboVariants[comboSequence].ComboChoices)
                {
                    if (!IsOptionalOrZeroPrice(itemReference))
                    {
                        itemsCount[itemReference] += chooses[comboSequence];
                    }
                }

                result = true;
            }

            return result;
        }

        public bool SearchCombos()
        {            
            // Resetting chooses and templates lets the search run again on the same products
            // without residue.
            Array.Clear(chooses, 0, chooses.Length);

            comboTemplates.Clear();
            
            RecSearchCombos(0);

            return CheckComboAndSumItems();
        }

        public int GetSplitAmount(InternalItem item)
        {
            if (!productsAndCombos.FindProductAndSequenceId(item.Article, item.Size, out var product, out var sequenceId))
                return 0;

            if (!uncombinedDishes.TryGetValue(sequenceId, out var matchedDishes))
                return 0;

            var itemMatchingIndices = new List<int>();

            for (var modificatorId = 0; modificatorId < matchedDishes.Count; modificatorId++)
            {
                // The modifier list does not change during the loop; it is taken from the same
                // item on every pass.
                var ingredients = item.GetModifiersCodes();

                //Для элемента локального заказа проверяем, что он (еще) может быть удален
                if (IsItemMatched(matchedDishes[modificatorId], ingredients))
                {
                    itemMatchingIndices.Add(modificatorId);
                }
            }

            // Never splits more than the order line holds, e.g. 3 matched dishes and amount 2 give
            // 2.
            var removalQuantity = Math.Min(itemMatchingIndices.Count, item.Amount);

            for (var matchingIndex = removalQuantity - 1; matchingIndex >= 0; matchingIndex--)
            {
                matchedDishes[itemMatchingIndices[matchingIndex]].WasSplit = true;
            }

            return removalQuantity;
        }

        private static bool IsItemMatched(AvailableInternalItem availableItem, string[] modifiers)
        {
            //Если блюдо не сопоставлено с шаблоном или (уже) было разделено - его нельзя сопоставить для удаления
            if (!availableItem.MatchingComboTemplateId.HasValue || availableItem.WasSplit) return false;

            //Если количество игредиентов элемента локального заказа не совпадает с сопоставляемым элементом - удаление невозможно
            if (availableItem.Modifiers.Length != modifiers.Length) return false;

            //Если игредиенты выбранного элемента локального заказа не совпадают с игридиентами элемента - удаление невозможно
            return availableItem.Modifiers.OrderBy(x => x).SequenceEqual(modifiers.OrderBy(x => x));
        }

        /// <summary>
        /// Iterator: each call returns the next chosen variant and advances firstCombo; false means
        /// every variant has been returned.
        /// </summary>
        public bool GetCombo(out string comboCode, out string comboSize, out List<int> comboItems, out int comboAmount, out List<string[]> itemsModifiers)
        {
            var result = false;
            comboCode = string.Empty;
            comboSize = string.Empty;
            comboItems = null;
            comboAmount = 0;
            itemsModifiers = null;

            // определяем первый подходящий комбо-набор
            while (firstCombo < chooses.Length && chooses[firstCombo] == 0)
            {
                firstCombo++;
            }

            // информация о наборе найдена
            if (firstCombo < chooses.Length)
            {
                comboCode = comboVariants[firstCombo].ComboCode;
                comboSize = comboVariants[firstCombo].ComboSize;
                // The variant's own list is returned, not a copy, so changing it changes the
                // stored variant.
                comboItems = comboVariants[firstCombo].ComboChoices;
                comboAmount = chooses[firstCombo];
                // Marks the templates used as taken, so call this once per variant and only after
                // SearchCombos.
                itemsModifiers = GetItemsModifiersMask(comboVariants[firstCombo].Id, comboItems);
                firstCombo++;
                result = true;
            }

            return result;
        }

        private List<string[]> GetItemsModifiersMask(Guid comboVariantId, List<int> comboItems)
        {
            var modifiersMask = new List<string[]>();

            for (var comboStep = 0; comboStep < comboItems.Count; comboStep++)
            {
                var sequenceId = comboItems[comboStep];

                if (sequenceId == -1)
                {
                    modifiersMask.Add(Array.Empty<string>());
                    continue;
                }

                // Taken templates are skipped so repeats of the same variant get distinct dishes'
                // modifiers.
                var templateData = comboTemplates
                    .FirstOrDefault(t => t.ComboVariantId == comboVariantId
                                         && t.ComboStep == comboStep
                                         && t.ItemSequenceId == sequenceId
                                         && (t?.IsMatched ?? false)
                                         && !t.IsTakenForBuild);

                var innerOrderDishForSequenceId = uncombinedDishes.TryGetValue(sequenceId, out var dishes);

                if (templateData == null || !innerOrderDishForSequenceId)
                {
                    modifiersMask.Add(Array.Empty<string>());
                    continue;
                }

                var availableItem = dishes.FirstOrDefault(a => a.MatchingComboTemplateId == templateData.Id);

                // With no linked dish nothing is added, so the mask can be shorter than the step
                // list.
                if (availableItem != null)
                {
                    modifiersMask.Add(availableItem.Modifiers);
                    templateData.SetTakenToBuild();
                }
            }

            return modifiersMask;
        }

        /// <summary>
        /// Получение имени комбо-набора по коду
        /// </summary>
        /// <param name="combos">Доступные комбо сеты</param>        
        /// <param name="code">код требуемого комбо-набора</param>
        /// <returns>имя</returns>
        private string GetComboName(ComboDto[] combos, string code)
        {
            var result = string.Empty;
            var i = 0;

            // поиск в списке по коду
            while (i < combos.Length && combos[i].Code != code)
            {
                i++;
            }

            // значение найдено
            if (i < combos.Length)
            {
                result = combos[i].Name;
            }

            return result;
        }

        /// <summary>
        /// Получение строки для диалогового окна подтверждения предложения по комбо.
        /// </summary>
        /// <param name="cat">Категория цен из заказа</param>
        /// <returns>Предложение</returns>
        public string GetConfirmationText(PriceCategory cat)
        {
            var comboChoiceId = 0;
            var confirmationFound = false;
            var confirmationText = string.Empty;

            // One combo counted once gives its name; a second combo or a count above one switches
            // to the several text and stops.
            while (comboChoiceId < comboVariants.Count && !confirmationFound)
            {
                if (chooses[comboChoiceId] > 0)
                {
                    if (!string.IsNullOrEmpty(confirmationText) || chooses[comboChoiceId] > 1)
                    {
                        confirmationText = InternalMessage.AutoCombosConfirmationSeveral;
                        confirmationFound = true;
                    }
                    else
                    {
                        // The name is looked up in the order's price category, while variants came
                        // from the default category; if the code is missing the name is empty.
                        confirmationText = InternalMessage.AutoCombosConfirmationSingle + GetComboName(productsAndCombos.GetCombosByPriceCategory(cat), comboVariants[comboChoiceId].ComboCode) + " " + comboVariants[comboChoiceId].ComboSize + ".";
                    }
                }

                comboChoiceId++;
            }
            return confirmationText;
        }
    }
}
