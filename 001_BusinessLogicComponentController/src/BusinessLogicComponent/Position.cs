/*
 * Article paired with a quantity, the unit that OrderPositions merges and sums.
 */
namespace BusinessLogicComponent
{
    public class Position
    {
        public string Article { get; set; }

        public int Amount { get; set; }

        public Position(string article, int amount)
        {
            this.Article = article;
            this.Amount = amount;
        }
    }
}
