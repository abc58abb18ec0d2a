/*
 * Immutable link between a required section name and the section names available for linking. An
 * empty array of available names is accepted.
 */
using System;

namespace Entities.Models
{
    public class RestaurantSection
    {
        public RestaurantSection(
            string linkedRestaurantSectionName,
            string[] availableForLinkingRestaurantSectionNames)
        {
            // A null, empty or whitespace-only name throws ArgumentException before anything is
            // stored.
            if (string.IsNullOrWhiteSpace(linkedRestaurantSectionName))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(linkedRestaurantSectionName));
            LinkedRestaurantSectionName = linkedRestaurantSectionName;
            // A null array throws ArgumentNullException. The array reference itself is kept, not a
            // copy, so later changes the caller makes to that array show through this property.
            AvailableForLinkingRestaurantSectionNames = availableForLinkingRestaurantSectionNames ??
                                                        throw new ArgumentNullException(
                                                            nameof(availableForLinkingRestaurantSectionNames));
        }

        public string LinkedRestaurantSectionName { get; }
        public string[] AvailableForLinkingRestaurantSectionNames { get; }
    }
}
