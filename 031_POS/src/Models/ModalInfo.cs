/*
 * Adds an optional width and height to the shared window data from WindowInfoBase. Both are
 * nullable, so either can be left without a value, and Modal lets one modal hold another.
 */
using POS.Models.Interfaces;

namespace POS.Models
{
    /// <summary>Информация о небольшом окне для фронта</summary>
    public class ModalInfo : WindowInfoBase, IModalInfo
    {
        #region IModalInfo Members

        /// <inheritdoc/>
        public double? Width
        {
            get; set;
        }

        /// <inheritdoc/>
        public double? Height
        {
            get; set;
        }

        /// <inheritdoc/>
        public IModalInfo Modal
        {
            get; set;
        }

        #endregion IModalInfo Members
    }
}
