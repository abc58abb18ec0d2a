/*
 * Converts between order origins and restaurant section names using the five names in an
 * OrderOriginMappings object. ToSectionName goes from origin to name. TryGetOrderOrigin goes back
 * from name to origin. The two are exact inverses only when all five mapped names differ from one
 * another.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace Entities
{
    public static class OrderOriginMapper
    {
        /// <summary>
        /// Returns the mapped name, which may be null if the mappings leave it unset.
        /// </summary>
        public static string ToSectionName(OrderOriginTypes origin, OrderOriginMappings mappings)
        {
            switch (origin)
            {
                case OrderOriginTypes.Counter:
                    return mappings.CounterRestaurantSectionName;

                case OrderOriginTypes.Dt:
                    return mappings.DtRestaurantSectionName;

                case OrderOriginTypes.Cafe:
                    return mappings.CafeRestaurantSectionName;

                case OrderOriginTypes.Wuw:
                    return mappings.WuwRestaurantSectionName;
                case OrderOriginTypes.ColdKiosk:
                    return mappings.ColdKioskRestaurantSectionName;
                // An origin outside the five handled values throws ArgumentOutOfRangeException
                // before mappings is read.
                default:
                    throw new ArgumentOutOfRangeException(nameof(origin), origin, null);
            }
        }

        /// <summary>
        /// Compares the name with each mapping using string ==, which is ordinal and
        /// case-sensitive. On a miss the out value stays null and the method returns false.
        /// </summary>
        public static bool TryGetOrderOrigin(string sectionName, OrderOriginMappings mappings, out OrderOriginTypes? orderOriginType)
        {
            orderOriginType = null;

            // Checks run in a fixed order and the first match wins. For example, if both Counter
            // and Cafe map to "Hall", "Hall" gives Counter. A null sectionName matches the first
            // mapping whose name is also null.
            if (sectionName == mappings.CounterRestaurantSectionName)
            {
                orderOriginType = OrderOriginTypes.Counter;
                return true;
            }
            if (sectionName == mappings.DtRestaurantSectionName)
            {
                orderOriginType = OrderOriginTypes.Dt;
                return true;
            }
            if (sectionName == mappings.CafeRestaurantSectionName)
            {
                orderOriginType = OrderOriginTypes.Cafe;
                return true;
            }
            if (sectionName == mappings.WuwRestaurantSectionName)
            {
                orderOriginType = OrderOriginTypes.Wuw;
                return true;
            }
            if (sectionName == mappings.ColdKioskRestaurantSectionName)
            {
                orderOriginType = OrderOriginTypes.ColdKiosk;
                return true;
            }

            return false;
        }
    }
}
