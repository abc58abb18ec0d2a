/*
 * Holds an optional identifier and value pair, both nullable strings.
 */
namespace InterComponentContracts.Dto.Order;

public sealed record PropertyDto
{
    public string? Id { get; init; }

    public string? Value { get; init; }
}
