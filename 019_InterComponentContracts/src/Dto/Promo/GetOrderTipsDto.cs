/*
 * Pairs a number string with a tip suggestion, and the constructor fills both so neither starts
 * null.
 */
namespace InterComponentContracts.Dto.Promo;

public sealed record GetOrderTipsDto
{
    public string AutoNumber { get; set; }
    public OrderTipSuggestionDto OrderTipSuggestion { get; set; }

    public GetOrderTipsDto()
    {
        AutoNumber = string.Empty;
        OrderTipSuggestion = new OrderTipSuggestionDto();
    }
}
