/*
 * Converts order product items into ItemDto objects, with nested group and child modifiers. Money
 * values are multiplied by 100 and truncated to int, and amounts are cast to int. Only tags in
 * tracked groups reach the tag mapper. For products, these are the configured groups plus the
 * employee meal group; for child modifiers, only the single modifier tag group. Each child
 * modifier's amount and cost are taken from the order's assigned modifiers, matched by product
 * number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Orders;
using InterComponentContracts.Dto.Order;
using InterComponentServices.Interfaces;

namespace InterComponentServices
{
    public class OrderItemMapService : IOrderItemMapService
    {
        private readonly IProductTagMapper productTagMapper;
        private readonly string trackableModifiersTag;
        private readonly string[] trackableProductTags;

        /// <summary>
        /// Both trackable settings must be non-null and non-empty. The check is on length only, so
        /// a whitespace string passes.
        /// </summary>
        public OrderItemMapService(string[] trackableProductTags, string employeeMealGroupOptionNameTag, IProductTagMapper productTagMapper, string trackableModifiersTag)
        {
            if (trackableProductTags == null)
                throw new ArgumentNullException(nameof(trackableProductTags));
            if (trackableModifiersTag == null)
                throw new ArgumentNullException(nameof(trackableModifiersTag));

            if (trackableModifiersTag.Length == 0)
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(trackableModifiersTag));

            if (trackableProductTags.Length == 0)
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(trackableProductTags));

            this.productTagMapper = productTagMapper ?? throw new ArgumentNullException(nameof(productTagMapper));
            // The employee meal group name is appended, so product tags in that group are tracked
            // too.
            this.trackableProductTags = trackableProductTags.Concat(new[] {employeeMealGroupOptionNameTag}).ToArray();
            this.trackableModifiersTag = trackableModifiersTag;
        }

        public ItemDto Create(IOrderProductItem productItem)
        {
            return MapToDto(productItem);
        }

        public List<ItemDto> Create(IReadOnlyList<IOrderProductItem> productItems)
        {
            return productItems.Select(Create).ToList();
        }

        private ItemDto MapToDto(IOrderProductItem productItem)
        {
            // A missing or non-numeric fast code leaves fastCode at 0.
            int.TryParse(productItem.Product?.FastCode, out var fastCode);

            var productTags = new List<IProductTag>();

            var strings = trackableProductTags;
            if (strings != null && strings.Length > 0)
            {
                var tags = productItem.Product?.ProductTags;
                if (tags != null)
                    productTags.AddRange(tags.Where(bx => this.trackableProductTags.Contains(bx?.Group?.Name)));
            }

            var itemDto = new ItemDto
            {
                Id = productItem.Id,
                Name = productItem.Product?.Name,
                Cost = (int) (productItem.Cost * 100),
                ResultSum = (int) (productItem.ResultSum * 100),
                Article = productItem.Product?.Number,
                Comment = productItem.Comment?.Comment,
                Deleted = productItem.Deleted,
                FastCode = fastCode,
                PartGroups = MapToDto(
                    productItem.AvailableGroupModifiers,
                    productItem.AssignedModifiers,
                    (int)productItem.Amount,
                    productItem.Deleted),
                Amount = (int) productItem.Amount,
                Size = productItem.Size?.Name ?? string.Empty,
                Properties = productTagMapper.MapToDto(productTags)
            };

            return itemDto;
        }

        /// <summary>
        /// Produces one entry per available group, in the order given, whether or not any of its
        /// modifiers were chosen.
        /// </summary>
        private List<GroupModifierDto> MapToDto(IReadOnlyList<IFixedGroupModifier> availableGroupModifiers,
            IReadOnlyList<IOrderModifierItem> assignedModifiers,
            int productAmount,
            bool isBaseOrderItemDeleted)
        {
            var groupModifierDtos = new List<GroupModifierDto>();

            foreach (var groupModifier in availableGroupModifiers)
                groupModifierDtos.Add(new GroupModifierDto
                {
                    Name = groupModifier.ProductGroup?.Name,
                    MaximumAmount = groupModifier.MaximumAmount,
                    MinimumAmount = groupModifier.MinimumAmount,
                    Parts = MapToDto(groupModifier.Items, assignedModifiers, productAmount, isBaseOrderItemDeleted)
                });

            return groupModifierDtos;
        }

        private List<ChildModifierBaseDto> MapToDto(IReadOnlyList<IFixedChildModifier> childModifiers,
            IReadOnlyList<IOrderModifierItem> assignedModifiers,
            int productAmount,
            bool isBaseOrderItemDeleted)
        {
            const int KopecPerRuble = 100;

            var childModifierBaseDtos = new List<ChildModifierBaseDto>();

            foreach (var childModifier in childModifiers)
            {
                int.TryParse(childModifier.Product?.FastCode, out var fastCode);

                var productTags = new List<IProductTag>();
                var tags = childModifier.Product?.ProductTags;
                if (tags != null)
                    productTags
                        .AddRange(tags.Where(ax => ax?.Group?.Name == trackableModifiersTag));

                var baseDto = new ChildModifierBaseDto
                {
                    FastCode = fastCode,
                    Name = childModifier.Product?.Name,
                    MaximumAmount = childModifier.MaximumAmount,
                    MinimumAmount = childModifier.MinimumAmount,
                    DefaultAmount = childModifier.DefaultAmount,
                    Amount = CalculateModifierAmount(assignedModifiers, productAmount,
                        childModifier.Product?.Number,
                        isBaseOrderItemDeleted),
                    Cost = (int) ((assignedModifiers?.FirstOrDefault(dx => dx.Product?.Number == childModifier.Product?.Number)?.Cost
                                   ?? 0) *
                                  KopecPerRuble),
                    Price = (int) ((childModifier.Product?.Price ?? 0) * KopecPerRuble),
                    Article = childModifier.Product?.Number,
                    Properties = productTagMapper.MapToDto(productTags),
                };
                childModifierBaseDtos.Add(baseDto);
            }

            return childModifierBaseDtos;
        }

        private static int CalculateModifierAmount(IReadOnlyList<IOrderModifierItem> assignedModifiers,
            int productAmount, string modiferNumber, bool isBaseOrderItemDeleted)
        {
            // When the base item is deleted, deleted modifier entries still count, so a deleted
            // item reports the amounts it had. Otherwise only entries that are not deleted are
            // considered. With no match, the amount is 0.
            var resultModifier = isBaseOrderItemDeleted
                ? assignedModifiers?.LastOrDefault(ax => ax.Product.Number == modiferNumber)
                : assignedModifiers?.LastOrDefault(ax => !ax.Deleted && ax.Product.Number == modiferNumber);

            // This is the amount per one unit of product, using integer division: a total of 5 for
            // 2 products gives 2. A product amount below one unit is counted as one unit.
            return (int) (resultModifier?.Amount ?? decimal.Zero) / Math.Max(productAmount, 1);
        }
    }
}
