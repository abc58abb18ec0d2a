/*
 * Holds one payment's name, kind, status, sum and local fiscalization flag as plain values. The
 * strings default to empty.
 */
namespace Brarovo.Front.Api.TordeNo.Services
{
    public class MinimalPayments
    {
        public string Name { get; set; } = string.Empty;

        public string Kind { get; set; } = string.Empty;

        public bool IsFiscalizedLocally { get; set; }

        public decimal Sum { get; set; }

        public string Status { get; set; } = string.Empty;
    }
}
