/*
 * Decides when the number of positions in an order needs manager authorization.
 * NeedManagerPermissions reads the action string and builds the order's position count after the
 * action through IOrderPositionsFactory and OrderPositions. It compares that count with the
 * configured base and with the current approval threshold. Approved moves the threshold past the
 * last count that needed permission, and ResetLastApprovedCounter restores the configured limit.
 */
namespace BusinessLogicComponent
{
    using BusinessLogicComponent.Controller;
    using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

    public class OrderMaxQuantityWorker
    {
        private readonly Settings settings;
        private readonly IOrderPositionsFactory positionsFactory;

        public OrderMaxQuantityWorker(Settings settings, IOrderPositionsFactory positionsFactory)
        {
            this.settings = settings;
            this.positionsFactory = positionsFactory;
            ForApprovePositionsCount = this.settings.ManagerAuthorization.ManagerAuthPositionsCount;
        }

        private int ForApprovePositionsCount { get; set; }

        private int TotalCount { get; set; }

        public void Approved()
        {
            if (TotalCount < ForApprovePositionsCount)
            {
                return;
            }

            ForApprovePositionsCount = TotalCount;
            int increment = this.settings.ManagerAuthorization.ManagerAuthPositionsCountIncrement;
            if (increment > 0)
            {
                int missingCount = TotalCount - this.settings.ManagerAuthorization.ManagerAuthPositionsCount;
                // Example: base 10, increment 5, count 17 gives 7 % 5 = 2, so the threshold
                // becomes 17 + 3 = 20.
                ForApprovePositionsCount += increment - (missingCount % increment);
            }
        }

        public void ResetLastApprovedCounter()
        {
            ForApprovePositionsCount = this.settings.ManagerAuthorization.ManagerAuthPositionsCount;
            TotalCount = 0;
        }

        /// <summary>
        /// The action is split on spaces and its first word picks the check; any other action never
        /// needs permission. limit reports the threshold as it stood before the check, and
        /// incremented tells whether an approval has already raised it.
        /// </summary>
        public bool NeedManagerPermissions(OrderNew orderNew, string controllerUserAction, int multiplier, out int positionsCount, out int limit, out bool incremented)
        {
            positionsCount = 0;
            limit = ForApprovePositionsCount;
            incremented = ForApprovePositionsCount > this.settings.ManagerAuthorization.ManagerAuthPositionsCount;
            var parsed = controllerUserAction.Split(' ');
            switch (parsed[0])
            {
                case "AddComboPart":
                case "AddCombo":
                    return this.NeedPermissionsForCombo(orderNew, parsed, multiplier, out positionsCount);
                case "AddProduct":
                    return this.NeedPermissionsForProduct(orderNew, parsed, multiplier, out positionsCount);
                case "ИтогЗл":
                case "ИтогНаВын":
                    return this.NeedPermissionsForTotal(orderNew, out positionsCount);
                default:
                    return false;
            }
        }

        private bool NeedPermissionsForCombo(OrderNew orderNew, string[] command, int multiplier, out int positionsCount)
        {
            var positions = new OrderPositions();
            positionsCount = 0;
            // Expects at least two words: the action and the combo article.
            string articleString = command[1];

            // A multiplier of zero or less adds a single combo. For a finished order the existing
            // positions are not counted, so only the new combo is.
            int amount = multiplier > 0 ? multiplier : 1;
            if (orderNew.State != Entities.Enums.OrderState.Finished)
            {
                positions = this.positionsFactory.Create(orderNew.InternalOrder);
            }

            positions.Add(new Position(articleString, amount));

            positionsCount = positions.GetPositionsCount();
            return this.NeedPermissions(positionsCount);
        }

        private bool NeedPermissionsForProduct(OrderNew orderNew, string[] command, int multiplier, out int positionsCount)
        {
            positionsCount = 0;
            int sold = 0;
            var productNumber = command[1];
            // Expects the product number and a flag as the second and third words. A fourth word,
            // when present, is the size, which CountItems may change through ref.
            var productSize = command.Length >= 4 ? command[3] : string.Empty;
            var positions = new OrderPositions();
            if (productNumber == this.settings.Modifiers.WithoutSauceNumber)
            {
                return false;
            }

            if (orderNew.State != Entities.Enums.OrderState.Finished)
            {
                sold = orderNew.InternalOrder.CountItems(productNumber, command[2] == "1", ref productSize);
                positions = this.positionsFactory.Create(orderNew.InternalOrder);
            }

            // The multiplier is treated as the target quantity, so only the difference from what
            // the order already holds is added: multiplier 5 with 3 sold adds 2. A negative
            // multiplier adds one. No added quantity means no check.
            int amount = multiplier > -1 ? multiplier - sold : 1;

            if (amount <= 0)
            {
                return false;
            }

            positions.Add(new Position(productNumber, amount));
            positionsCount = positions.GetPositionsCount();
            return this.NeedPermissions(positionsCount);
        }

        private bool NeedPermissionsForTotal(OrderNew orderNew, out int positionsCount)
        {
            positionsCount = 0;
            // The total actions are checked only while the order is in the Sales state.
            if (orderNew.State != Entities.Enums.OrderState.Sales)
            {
                return false;
            }

            var positions = this.positionsFactory.Create(orderNew.InternalOrder);
            positionsCount = positions.GetPositionsCount();
            return this.NeedPermissions(positionsCount);
        }

        private bool NeedPermissions(int positionsCount)
        {
            // Permission is needed only at or above both the configured base and the current
            // threshold; the count is then kept for Approved.
            if (positionsCount < this.settings.ManagerAuthorization.ManagerAuthPositionsCount)
            {
                return false;
            }

            if (positionsCount < ForApprovePositionsCount)
            {
                return false;
            }

            TotalCount = positionsCount;
            return true;
        }
    }
}
