using System.Runtime.CompilerServices;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    /// <summary>
    /// Параметры размеров.
    /// </summary>
    public class Size
    {
        /// <summary>
        /// Малый.
        /// </summary>
        public string Small { get; set; }

        /// <summary>
        /// Средний.
        /// </summary>
        public string Middle { get; set; }

        /// <summary>
        /// Большой.
        /// </summary>
        public string Big { get; set; }

        /// <summary>
        /// Размер продукта по умолчанию.
        /// </summary>
        public string ProductDefaultSize { get; set; }
    }
}
