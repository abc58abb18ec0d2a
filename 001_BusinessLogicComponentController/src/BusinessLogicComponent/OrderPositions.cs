/*
 * Collects article quantities for the position limits. Entries with the same article are merged
 * after every add, so each article appears once with its summed amount.
 */
namespace BusinessLogicComponent
{
    using System.Collections.Generic;
    using System.Linq;

    public class OrderPositions
    {
        private List<Position> Positions { get; set; } = new List<Position>();

        public void Add(Position position)
        {
            this.Positions.Add(position);
            this.Group();
        }

        public void AddRange(IEnumerable<Position> positions)
        {
            this.Positions.AddRange(positions);
            this.Group();
        }

        public int GetPositionsCount()
        {
            return this.Positions.Sum(si => si.Amount);
        }

        private void Group()
        {
            // Regrouping builds new Position objects, so the instances passed to Add are not kept.
            this.Positions = this.Positions
                .GroupBy(x => x.Article)
                .Select(g => new Position(g.Key, g.Sum(y => y.Amount)))
                .ToList();
        }
    }
}
