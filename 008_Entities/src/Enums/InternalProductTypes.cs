/*
 * Product type codes stored on StopListItem.Type. None equals 63, because -1 & 0x3f keeps only the
 * six low bits.
 */
namespace Entities.Enums
{
    using Description = System.ComponentModel.DescriptionAttribute;

    public enum InternalProductTypes
    {
        [Description("?")]
        None = -1 & 0x3f,

        Dish = 1055,

        Modifier = 1052
    }
}
