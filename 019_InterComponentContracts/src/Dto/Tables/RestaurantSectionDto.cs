namespace InterComponentContracts.Dto.Tables;

public sealed record RestaurantSectionDto
{
    /// <summary>
    /// Has no initializer, so it stays null unless an object initializer sets it.
    /// </summary>
    public string Name { get; init; }
}
