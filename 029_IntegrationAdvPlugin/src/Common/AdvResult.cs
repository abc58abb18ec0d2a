/*
 * Result returned by ScanQr, AddItems and DeleteQr; a false Result means failure.
 */
namespace Integration.AdvPlugin.Common
{
    public sealed class AdvResult : IAdvResult
    {
        public bool Result { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;
    }
}
