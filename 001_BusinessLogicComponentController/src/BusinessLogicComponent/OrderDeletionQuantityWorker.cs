/*
 * Decides when deleting items needs manager authorization. It keeps one threshold for before the
 * subtotal and a separate one for after it, chosen by DeletionCountHelper.AfterSubtotal.
 * NeedManagerPermissions adds the count about to be deleted to the totals in DeletionCountHelper,
 * stores that projected count and compares it with the current threshold. Approved, which relies
 * on that stored count, moves the threshold past it. ResetLastApprovedCounter returns both
 * thresholds to their configured values.
 */
namespace BusinessLogicComponent
{
    using Brarovo.Front.Api.TordeNo.Common;
    using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

    public class OrderDeletionQuantityWorker
    {
        private readonly Settings settings;

        public OrderDeletionQuantityWorker(Settings settings)
        {
            this.settings = settings;
            // Field initializers run before this constructor body, so the zero initializers below
            // do not override these configured thresholds.
            this.forApproveCount = this.settings.ManagerAuthorization.ManagerAuthDeletionsCount;
            this.forApproveAfterSubtotalCount = this.settings.ManagerAuthorization.ManagerAuthDeletionsAfterSubtotalCount;
        }

        private int deleteAfterSubtotalCount = 0;
        private int forApproveAfterSubtotalCount = 0;
        private int deleteCount = 0;
        private int forApproveCount = 0;

        public void Approved()
        {
            // In either branch the threshold moves to the next step of the increment above the
            // approved count, counted from the configured base. Example: base 5, increment 3,
            // approved count 9 gives 9 - 5 = 4, 4 % 3 = 1 and a threshold of 9 + 2 = 11; an
            // approved count of 8 gives 8 + 3 = 11. With no positive increment the threshold stays
            // at the approved count.
            if (DeletionCountHelper.AfterSubtotal && this.deleteAfterSubtotalCount >= this.forApproveAfterSubtotalCount)
            {
                this.forApproveAfterSubtotalCount = this.deleteAfterSubtotalCount;
                int increment = this.settings.ManagerAuthorization.ManagerAuthDeletionsAfterSubtotalIncrement;
                if (increment > 0)
                {
                    int missingCount = this.deleteAfterSubtotalCount - this.settings.ManagerAuthorization.ManagerAuthDeletionsAfterSubtotalCount;
                    this.forApproveAfterSubtotalCount += increment - missingCount % increment;
                }
            }
            else if (this.deleteCount >= this.forApproveCount)
            {
                this.forApproveCount = this.deleteCount;
                int increment = this.settings.ManagerAuthorization.ManagerAuthDeletionsIncrement;
                if (increment > 0)
                {
                    int missingCount = this.deleteCount - this.settings.ManagerAuthorization.ManagerAuthDeletionsCount;
                    this.forApproveCount += increment - missingCount % increment;
                }
            }
        }

        public void ResetLastApprovedCounter()
        {
            this.forApproveAfterSubtotalCount = this.settings.ManagerAuthorization.ManagerAuthDeletionsAfterSubtotalCount;
            this.deleteAfterSubtotalCount = 0;
            this.forApproveCount = this.settings.ManagerAuthorization.ManagerAuthDeletionsCount;
            this.deleteCount = 0;
        }

        public bool NeedManagerPermissions(int count, out string msg)
        {
            msg = string.Empty;
            var needManagerPermissions = DeletionCountHelper.AfterSubtotal ? this.NeedPermissionAfterSubtotal(count, out bool incremented) : this.NeedPermission(count, out incremented);
            if (!needManagerPermissions)
            {
                return false;
            }

            if (DeletionCountHelper.AfterSubtotal)
            {
                // incremented is true once an approval has raised the threshold above its
                // configured value. It then selects the plain threshold message instead of the one
                // formatted with the deletion count and the threshold.
                msg = !incremented
                    ? string.Format(InternalMessage.OrderPostSummaryDeletionCountManagerAuth, this.deleteAfterSubtotalCount, this.forApproveAfterSubtotalCount)
                    : InternalMessage.OrderPostSummaryDeletionThresholdManagerAuth;
            }
            else
            {
                msg = !incremented
                    ? string.Format(InternalMessage.OrderDeletionCountManagerAuth, this.deleteCount, this.forApproveCount)
                    : InternalMessage.OrderDeletionThresholdManagerAuth;
            }

            return true;
        }

        private bool NeedPermission(
            int count,
            out bool incremented)
        {
            incremented = this.forApproveCount > this.settings.ManagerAuthorization.ManagerAuthDeletionsCount;
            // A pending deletion counts toward the limit before it happens, and reaching the
            // threshold exactly already requires permission.
            this.deleteCount = DeletionCountHelper.DeletionCount + count;
            return this.deleteCount >= this.forApproveCount;
        }

        private bool NeedPermissionAfterSubtotal(int count, out bool incremented)
        {
            incremented = this.forApproveAfterSubtotalCount > this.settings.ManagerAuthorization.ManagerAuthDeletionsAfterSubtotalCount;
            this.deleteAfterSubtotalCount = DeletionCountHelper.DeletionAfterSubtotalCount + count;
            return this.deleteAfterSubtotalCount >= this.forApproveAfterSubtotalCount;
        }
    }
}
