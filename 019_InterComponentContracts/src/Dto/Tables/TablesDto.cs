/*
 * Holds a table number, an active flag and a section, compared with record value equality.
 */
namespace InterComponentContracts.Dto.Tables;

public sealed record TablesDto
{
    public int Number { get; init; }
    public bool IsActive { get; init; }
    public RestaurantSectionDto RestaurantSection { get; init; }
}
