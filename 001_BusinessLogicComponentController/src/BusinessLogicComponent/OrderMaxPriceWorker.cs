/*
 * Decides when an order total needs manager authorization and raises the limit after each
 * approval. NeedManagerPermissions reacts only to the two total actions and stores the total it
 * checked. Approved uses that stored total to move the limit.
 */
namespace BusinessLogicComponent
{
    using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
    using Brarovo.Front.Api.TordeNo.Common.Windows;

    public class OrderMaxPriceWorker
    {
        private readonly Settings settings;

        public OrderMaxPriceWorker(Settings settings)
        {
            this.settings = settings;
            forApproveLimit = this.settings.ManagerAuthorization.ManagerAuthOrderAmount;
        }

        private decimal total = 0M;

        private decimal forApproveLimit;

        public void Approved()
        {
            if (total < forApproveLimit)
            {
                return;
            }

            forApproveLimit = total;
            decimal increment = this.settings.ManagerAuthorization.ManagerAuthOrderAmountIncrement;
            if (increment > 0M)
            {
                decimal missingCount = total - this.settings.ManagerAuthorization.ManagerAuthOrderAmount;
                // The limit moves to the next increment step above the approved total. Example:
                // base 1000, increment 500, approved total 1700 gives 700 % 500 = 200, so the
                // limit becomes 1700 + 300 = 2000.
                forApproveLimit += increment - (missingCount % increment);
            }
        }

        public void ResetLastApprovedLimit()
        {
            forApproveLimit = this.settings.ManagerAuthorization.ManagerAuthOrderAmount;
            total = default(decimal);
        }

        public bool NeedManagerPermissions(string controllerUserAction, decimal total, out decimal limit, out bool incremented)
        {
            limit = default(decimal);
            incremented = this.forApproveLimit > this.settings.ManagerAuthorization.ManagerAuthOrderAmount;
            if (controllerUserAction != Id.ИтогЗл.ToString() && controllerUserAction != Id.ИтогНаВын.ToString())
            {
                return false;
            }

            // The incoming total is divided by 100 before it is compared, so 125000 becomes 1250;
            // a total equal to the limit already needs permission.
            total /= 100;
            if (total < forApproveLimit)
            {
                return false;
            }

            limit = forApproveLimit;
            this.total = total;
            return true;
        }
    }
}
