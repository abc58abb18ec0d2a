/*
 * Reply shape that GetAdvResult deserializes and maps onto AdvResult.
 */
namespace Integration.AdvPlugin.Common
{
    public class AdvResponse : IAdvResult
    {
        public bool Success { get; set; }
        public string Error { get; set; } = string.Empty;
    }
}
