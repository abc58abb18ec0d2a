/*
 * Works out which combos can be sold now, in which sizes and at what price, and fills each combo
 * step's defaults with its cheapest available product. CheckCombos picks the combo set and the
 * stop-list data from the storno flag and the price category. It then calls CheckComboForSize for
 * each size entry whose name matches one of the three configured size names. CheckComboForSize
 * walks every step and updates each size mapping's SequenceId and Active flags in place. It adds
 * one default per step and appends a line to the shared allowed list when every step offered in
 * that size has a candidate.
 */
namespace BusinessLogicComponent
{
    using System;
    using System.Linq;
    using BusinessLogicComponent.Controller;
    using InterComponentContracts.Dto.Combo;
    using InterComponentContracts.Dto.Order;
    using InterComponentContracts.Models;
    using NLog;
    using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
    using Brarovo.Front.Api.TordeNo.Common.Enums;

    internal class CheckComboService
    {
        private readonly ILogger log;
        private readonly StopListService stopListService;
        private readonly Settings settings;
        private readonly ProductsAndCombos productsAndCombos;

        public CheckComboService(
            ILogger log,
            StopListService stopListService,
            Settings settings,
            ProductsAndCombos productsAndCombos)
        {
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.stopListService = stopListService ?? throw new ArgumentNullException(nameof(stopListService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.productsAndCombos = productsAndCombos ?? throw new ArgumentNullException(nameof(productsAndCombos));
        }

        /// <summary>
        /// Results come back in two ways: as changes to the combo objects, and as
        /// allowedCombosList, which holds one "code size price" line per buildable combo size, each
        /// ending in a newline. An empty string means nothing can be built. Leaving the price
        /// category at its default null sends the call down the storno path even when isStorno is
        /// false.
        /// </summary>
        public void CheckCombos(bool isStorno, out string allowedCombosList, PriceCategory? priceCat = null, bool checkStopList = false)
        {
            this.log.Debug(
                "Combo check params: Is stortno - {@IsStorno}, PriceCategory - {@PriceCategory}",
                isStorno,
                priceCat);

            ComboDto[] combosList;
            StopListChecks stopListChecks;

            // A sale with a known price category uses that category's combos and builds the
            // stop-list check from its inactive products. With checkStopList set, the
            // stopped-but-available products are added too. Storno, or a sale with no category,
            // uses the storno combo set and only the stopped-but-available products.
            if (!isStorno && priceCat != null)
            {
                combosList = this.productsAndCombos.GetCombosByPriceCategory(priceCat.Value);
                if (checkStopList)
                {
                    stopListChecks = new StopListChecks(this.productsAndCombos.InactiveProductsByPriceCategory[priceCat.Value]
                        .Union(this.stopListService.StoppedButAvailableProducts).ToList());
                }
                else
                {
                    stopListChecks = new StopListChecks(this.productsAndCombos.InactiveProductsByPriceCategory[priceCat.Value]);
                }
            }
            else
            {
                combosList = this.productsAndCombos.CombosStornoOnly;
                stopListChecks = new StopListChecks(this.stopListService.StoppedButAvailableProducts);
            }

            // Reset here because every CheckComboForSize call appends to it through the ref
            // parameter.
            allowedCombosList = string.Empty;

            foreach (var spec in combosList)
            {
                // Defaults are rebuilt on every call; without this clearing, repeated checks would
                // keep adding one more default per step and size.
                foreach (var item in spec.VariableGroups)
                {
                    item.Defaults.Clear();
                }

                // A foreach iteration variable cannot be passed by ref, so the combo is copied
                // into a local first.
                var tempSpec = spec;
                // A size entry whose name matches none of the configured small, middle or big
                // names is skipped, so the combo gets neither defaults nor a line for it.
                foreach (var item in spec.ComboSizeWithPrice)
                {
                    if (item.ComboSizeName == this.settings.Size.Small)
                    {
                        this.CheckComboForSize(ref tempSpec, this.settings.Size.Small, this.productsAndCombos.Products, isStorno, stopListChecks, ref allowedCombosList);
                    }
                    else if (item.ComboSizeName == this.settings.Size.Middle)
                    {
                        this.CheckComboForSize(ref tempSpec, this.settings.Size.Middle, this.productsAndCombos.Products, isStorno, stopListChecks, ref allowedCombosList);
                    }
                    else if (item.ComboSizeName == this.settings.Size.Big)
                    {
                        this.CheckComboForSize(ref tempSpec, this.settings.Size.Big, this.productsAndCombos.Products, isStorno, stopListChecks, ref allowedCombosList);
                    }
                }
            }
        }

        /// <summary>
        /// Checks one combo in one size. Each step offered in that size must yield at least one
        /// active product, and its cheapest one becomes the step default. The combo is appended to
        /// allowedCombosList only if no offered step came up empty.
        /// </summary>
        private void CheckComboForSize(
            ref ComboDto spec,
            string size,
            ProductDto[] productsList,
            bool isStorno,
            StopListChecks stopListChecks,
            ref string allowedCombosList)
        {
            var isComboAbleToBuild = true;
            for (int i = 0; i < spec.VariableGroups.Count; i++)
            {
                ComboGroupDto step = spec.VariableGroups[i];
                bool isStepSizeEnabled = false;
                // A step with an empty size list is offered in every size; otherwise it is offered
                // only when this size appears in AvailableInSizes.
                if (step.AvailableInSizes.Count == 0)
                {
                    isStepSizeEnabled = true;
                }
                else
                {
                    foreach (string availableInSize in step.AvailableInSizes)
                    {
                        if (size == availableInSize)
                        {
                            isStepSizeEnabled = true;
                        }
                    }
                }

                if (isStepSizeEnabled)
                {
                    // -1 marks that no active candidate has been seen yet in this step.
                    int minProductPrice = -1;
                    string minProdNum = string.Empty;
                    string minProdSize = string.Empty;

                    foreach (var prod in step.Products)
                    {
                        bool allowRepeat = false;
                        // A product takes part in this size only if one of its size mappings names
                        // this combo size or leaves the combo size empty.
                        foreach (var sizeMap in prod.SizeMap)
                        {
                            if (sizeMap.ComboSize == size
                                || string.IsNullOrEmpty(sizeMap.ComboSize))
                            {
                                allowRepeat = true;
                            }
                        }

                        if (!allowRepeat)
                        {
                            continue;
                        }

                        // The product must also be present in productsList; the name found there
                        // overwrites the name stored in the combo.
                        var dishForPrice = Array.Find(
                            productsList,
                            x => x.Number == prod.Number);
                        if (dishForPrice == null)
                        {
                            this.log.Debug("Product {@ProductNumber} is not found in the active list for combo {@ComboCode}.", prod.Number, spec.Code);
                            continue;
                        }

                        prod.Name = dishForPrice.Name;
                        foreach (var item in prod.SizeMap)
                        {
                            // Each matching mapping is checked on its own, so one product can
                            // offer several product sizes within the same combo size.
                            if (item.ComboSize == size
                                || string.IsNullOrEmpty(item.ComboSize))
                            {
                                bool isProductMapped = this.productsAndCombos.FindProductAndSequenceId(prod.Number, item.ProductSize, out var productDto, out int sequenceId);

                                // SequenceId keeps the looked-up id only for a mapped product
                                // outside storno; every other case stores -1.
                                if (isProductMapped && !isStorno)
                                {
                                    item.SequenceId = sequenceId;
                                }
                                else
                                {
                                    item.SequenceId = -1;
                                }

                                // In storno a mapped entry is active without any stop-list check.
                                // In a sale it must pass CheckProductWithModifiers with its
                                // modifiers and forbidden modifier codes, and a null product size
                                // is checked as empty.
                                if (isProductMapped
                                    && (isStorno
                                        || stopListChecks.CheckProductWithModifiers(prod.Number, item.ProductSize ?? string.Empty, productDto.ModifiersData, prod.ForbiddenModifiersCodes)))
                                {
                                    item.Active = true;
                                    // The strict comparison keeps the first entry among equal
                                    // prices. Example: active prices 250, 190, 190 make the first
                                    // 190 entry the default.
                                    if (minProductPrice == -1 || minProductPrice > item.Price)
                                    {
                                        minProductPrice = item.Price;
                                        minProdNum = prod.Number;
                                        minProdSize = item.ProductSize ?? string.Empty;
                                    }
                                }
                                else
                                {
                                    item.Active = false;
                                }
                            }
                        }
                    }

                    if (minProductPrice != -1)
                    {
                        var def = new ComboDefaultProductDto
                        {
                            ComboSize = size,
                            ProductArticle = minProdNum,
                            ProductSize = minProdSize
                        };

                        step.Defaults.Add(def);
                    }
                    else
                    {
                        this.log.Debug(
                            "At step {@StepIndex}, no dishes were found for the {@ComboCode} combo {@ComboSize} that can be added.",
                            i,
                            spec.Code,
                            size);
                        // The combo is marked as not buildable, but the loop goes on so the later
                        // steps still get their defaults.
                        isComboAbleToBuild = false;
                    }
                }
                else
                {
                    this.log.Debug("The step {@StepIndex} is optional. Combo {@ComboCode} with the size {@ComboSize}", i, spec.Code, size);

                    // A step not offered in this size still gets a default, with product article
                    // "-1" and an empty size, so every step holds one entry per checked size.
                    var def = new ComboDefaultProductDto
                    {
                        ComboSize = size,
                        ProductArticle = "-1",
                        ProductSize = string.Empty
                    };

                    step.Defaults.Add(def);
                }
            }

            // The price is the ExternalCalculatedPrice of the first size entry with this name,
            // divided by 100, or 0 when there is no such entry; 34900 becomes 349.
            var buyPrice = (decimal?)spec.ComboSizeWithPrice.FirstOrDefault(a => a.ComboSizeName == size)?.ExternalCalculatedPrice
                           / 100.00m ?? 0;
            if (isComboAbleToBuild)
            {
                // Lines accumulate in call order, so a combo that can be built in several sizes
                // appears once per size.
                allowedCombosList = allowedCombosList + spec.Code + " " + size + " " + buyPrice + "\n";
            }
        }
    }
}
