/*
 * Holds a code and a description, both set to empty strings so neither starts null.
 */
namespace InterComponentContracts.Dto.Promo;

public sealed record ApplyLoyaltyPointsDto
{
    public string Code { get; init; }
    public string Description { get; init; }

    public ApplyLoyaltyPointsDto()
    {
        Code = string.Empty;
        Description = string.Empty;
    }
}
