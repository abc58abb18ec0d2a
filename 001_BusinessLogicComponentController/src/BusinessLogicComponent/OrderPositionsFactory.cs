/*
 * Turns an order's printed items and its current items into one OrderPositions, so position counts
 * cover both.
 */
namespace BusinessLogicComponent
{
    using System.Linq;
    using BusinessLogicComponent.Controller;
    using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

    public class OrderPositionsFactory : IOrderPositionsFactory
    {
        private readonly Settings settings;

        public OrderPositionsFactory(Settings settings)
        {
            this.settings = settings;
        }

        public OrderPositions Create(InternalOrder internalOrder)
        {
            var orderPositions = new OrderPositions();
            orderPositions.AddRange(this.GetPositions(internalOrder.PrintedItems));
            orderPositions.AddRange(this.GetPositions(internalOrder.Items));
            return orderPositions;
        }

        private System.Collections.Generic.List<Position> GetPositions(System.Collections.Generic.List<InterComponentContracts.Models.InternalItem> items)
        {
            // Only items that are not deleted and whose CurrentChoose equals MaxChoose count as
            // positions.
            var positions = items
                .Where(x => x.MaxChoose == x.CurrentChoose && !x.Deleted)
                .Select(x => new Position(x.Article, x.Amount))
                .ToList();

            // Sauces of every non-deleted item are added whatever its choose counts. The
            // without-sauce entry, matched case-insensitively, and sauces with no amount are left
            // out. Each sauce is multiplied by the item amount: a sauce amount of 2 on an item of
            // 3 counts 6.
            positions.AddRange(
                items
                .SelectMany(x => x.Sauces
                    .Where(s => s.Name.ToUpper() != this.settings.Modifiers.WithoutSauceName.ToUpper()
                        && s.Amount > 0
                        && !x.Deleted)
                    .Select(s => new Position(s.Article, s.Amount * x.Amount)).ToList()));
            return positions;
        }
    }
}
