/*
 * Immutable record holding an error flag and optional message, shared by response records.
 */
namespace Integration.KdsBalancerPlugin.CallModels;

public record BaseResponse
{
    public bool Error { get; init; }

    public string? Message { get; init; }
}
