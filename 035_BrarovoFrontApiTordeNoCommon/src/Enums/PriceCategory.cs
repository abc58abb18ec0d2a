/*
 * Lists the price categories and offers ready-made sets of them. Each property getter builds a new
 * list on every call, so a caller can add or remove entries without changing what the next caller
 * gets.
 */
using System.Collections.Generic;

namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Типы цен
    /// </summary>
    public enum PriceCategory
    {
        /// <summary>
        /// Numbers are given explicitly, so reordering the members keeps each member's numeric
        /// value.
        /// </summary>
        Default = 0,
        HappyHour = 1,
        OutsourceDiscount = 2,
        Delivery = 3,
    }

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
        /// Same set as AllPriceCats except HappyHour, which this set leaves out.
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
