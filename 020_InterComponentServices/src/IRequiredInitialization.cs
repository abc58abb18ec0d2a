/*
 * Defines an initialize-then-check contract and an internal enum of exception event kinds.
 */
namespace InterComponentServices
{
    public interface IRequiredInitialization
    {
        bool IsInitialized { get; }
        void Initialize();
    }

    enum EventType { PaymentException, FiscalPrinterException }
}
