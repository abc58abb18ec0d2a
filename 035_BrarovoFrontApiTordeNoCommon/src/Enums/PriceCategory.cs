using System.Collections.Generic;

namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    public enum PriceCategory
    {
        Default,
        HappyHour,
        OutsourceDiscount,
        Delivery,
    }

    /// <summary>
    /// Each getter returns a new list, so callers may change it without affecting others.
    /// </summary>
    public static class PriceCategoryHelper
    {
        public static List<PriceCategory> AllPriceCats
        {
            get
            {
                return new List<PriceCategory>
                {
                    PriceCategory.Default,
                    PriceCategory.HappyHour,
                    PriceCategory.OutsourceDiscount,
                    PriceCategory.Delivery,
                };
            }
        }

        /// <summary>
        /// Combos have no HappyHour price category.
        /// </summary>
        public static List<PriceCategory> ComboPriceCats
        {
            get
            {
                return new List<PriceCategory>
                {
                    PriceCategory.Default,
                    PriceCategory.OutsourceDiscount,
                    PriceCategory.Delivery,
                };
            }
        }
    }
}
