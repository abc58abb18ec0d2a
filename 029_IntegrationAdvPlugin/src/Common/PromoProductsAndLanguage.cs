namespace Integration.AdvPlugin.Common
{
    /// <summary>
    /// A product a promotion gives, by product and size id (as text) and its price in roubles.
    /// </summary>
    public sealed class Product
    {
        public string ProductId { get; set; }

        public string SizeId { get; set; }

        public int Price { get; set; }
    }

    /// <summary>
    /// The texts of a promotion in the terminal's language.
    /// </summary>
    public sealed class Language
    {
        public string Name { get; set; }

        public string ShortDescription { get; set; }

        public string LongDescription { get; set; }
    }
}
