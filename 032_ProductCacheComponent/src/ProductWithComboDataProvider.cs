/*
 * Collects the data for the product cache. It filters the active products once and passes the same
 * list to the product map service and the combo data service, returning both results together.
 */
namespace ProductCacheComponent
{
    using System;
    using System.Linq;
    using InterComponentContracts.Dto;
    using InterComponentServices;
    using Brarovo.Front.Api;
    using Brarovo.Front.Api.Data.Assortment;
    using Brarovo.Front.Api.Data.Organization.Sections;

    public class ProductWithComboDataProvider
    {
        private readonly ComboDataService comboDataService;

        private readonly IOperationService operationService;

        private readonly ProductMapService productMapService;

        public ProductWithComboDataProvider(IOperationService operationService, ProductMapService productMapService, ComboDataService comboDataService)
        {
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.productMapService = productMapService ?? throw new ArgumentNullException(nameof(productMapService));
            this.comboDataService = comboDataService ?? throw new ArgumentNullException(nameof(comboDataService));
        }

        public ProductsWithCombosData GetData()
        {
            // Since && binds tighter than ||, a product is kept if it is a dish included in at
            // least one menu section, or if it is a combo, whatever its sections; a dish in no
            // section is dropped. ToList runs the filter once for both consumers.
            var products = operationService.GetActiveProducts().Where(p => p.Type == ProductType.Dish && p.GetIncludedInMenuSections().Any()
                                                                           || p.Type == ProductType.Combo).ToList();
            return new ProductsWithCombosData
                   {
                       Products = productMapService.Create(products),
                       Combos = comboDataService.GetComboData(products)
                   };
        }
    }
}
