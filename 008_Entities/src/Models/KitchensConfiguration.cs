/*
 * Holds two kitchen groups, the first and the second, as one configuration.
 */
namespace Entities.Models;

public sealed record KitchensConfiguration
{
    public KitchenGroup FirstKitchen { set; get; }
    public KitchenGroup SecondKitchen { set; get; }
}
