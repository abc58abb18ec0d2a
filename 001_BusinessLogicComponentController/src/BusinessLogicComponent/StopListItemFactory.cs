/*
 * Builds stop-list entries from product data and gives each one a short uppercase display name.
 * That name is made of the truncated product name, a size postfix and the product number.
 */
namespace BusinessLogicComponent
{
    using System;
    using Entities.DirtyModels;
    using InterComponentContracts.Dto.Order;
    using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

    /// <summary>Фабрика для создания объекта <see cref="StopListItem"/>.</summary>
    public class StopListItemFactory
    {
        /// <summary>
        /// Postfixes shown in the display name for the small, middle and big sizes.
        /// </summary>
        private const string SmallSizePostfix = "МАЛ";
        private const string MiddleSizePostfix = "СР";
        private const string BigZiePostfix = "БОЛ";
        private readonly int nameLengthLimit;
        private readonly Size sizeOptions;

        /// <summary>Создает экземпляр <see cref="StopListItemFactory"/>.</summary>
        /// <param name="nameLengthLimit">Лимит на длину имени.</param>
        /// <param name="sizeOptions">Размеры продукта.</param>
        public StopListItemFactory(int nameLengthLimit, Size sizeOptions)
        {
            // Zero is allowed; it leaves only the size postfix and the number in the display name.
            if (nameLengthLimit < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(nameLengthLimit));
            }

            this.nameLengthLimit = nameLengthLimit;
            this.sizeOptions = sizeOptions ?? throw new ArgumentNullException(nameof(sizeOptions));
        }

        /// <summary>Создает объект <see cref="StopListItem"/>.</summary>
        /// <param name="dto">Объект <see cref="ProductDto"/>, по которому создаётся.</param>
        /// <param name="isAvailable">Доступен ли продукт?</param>
        /// <param name="action">Действие, которое привело к созданию объекта.</param>
        /// <param name="size">Размер.</param>
        /// <returns>Объект <see cref="StopListItem"/>.</returns>
        public StopListItem Create(ProductDto dto, bool isAvailable, string action, string size)
        {
            // A null size is stored as empty; the display name handles null through
            // IsNullOrWhiteSpace.
            return new StopListItem
            {
                Name = dto.Name,
                Number = dto.Number,
                Size = size ?? string.Empty,
                Type = dto.ProductTypes,
                Action = action,
                IsAvailable = isAvailable,
                PresentationLayerName = this.CreatePresentationName(dto.Name, dto.Number, size)
            };
        }

        private string CreatePresentationName(string name, string number, string size)
        {
            // Name and number are uppercased and joined with spaces. Example: limit 4, name
            // Lemonade, number a1 and a size equal to the configured Big give LEMO, the big
            // postfix and A1. With no recognised size the postfix is empty and two spaces remain
            // between name and number.
            return $"{(name.Length > this.nameLengthLimit ? name.Substring(0, this.nameLengthLimit) : name).ToUpper()} {this.SizeToPresentationString(size)} {number.ToUpper()}";
        }

        private string SizeToPresentationString(string size)
        {
            if (string.IsNullOrWhiteSpace(size))
            {
                return string.Empty;
            }

            // The size is compared with the configured Big, Middle and Small values in that order,
            // exactly and case-sensitively; any other value gives no postfix.
            if (size == this.sizeOptions.Big)
            {
                return BigZiePostfix;
            }

            if (size == this.sizeOptions.Middle)
            {
                return MiddleSizePostfix;
            }

            if (size == this.sizeOptions.Small)
            {
                return SmallSizePostfix;
            }

            return string.Empty;
        }
    }
}
