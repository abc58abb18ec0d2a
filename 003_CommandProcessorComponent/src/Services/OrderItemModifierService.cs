/*
 * Adds and reduces modifiers on an order item through an edit session, counting amounts per unit
 * of the item: the stored modifier amount is divided by the item's amount before it is compared
 * with limits or requests. A removal type is found by configured name when the service is built.
 * Construction fails if no active type has that name, so deletions from printed items can later
 * run without write-off. Adding either changes an existing amount, adds to a printed item, or adds
 * to an unprinted one. Removing either deletes the modifier or lowers its amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entities.Exceptions;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Editors.Stubs;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.Services
{
    /// <summary>
    /// Работа с модификаторами.
    /// </summary>
    public class OrderItemModifierService
    {
        private readonly IOperationService operationService;
        private readonly ILogger log;

        /// <summary>
        /// Removal type used only when deleting a modifier from a printed item.
        /// </summary>
        private readonly IRemovalType removalType;

        public OrderItemModifierService(
            IOperationService operationService,
            Settings settings,
            ILogger log)
        {
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.log = log ?? throw new ArgumentNullException(nameof(log));

            // Looked up once here and then reused by every call of this instance.
            this.removalType = operationService.GetActiveRemovalTypes().FirstOrDefault(ax => ax.Name == settings.ItemRemovalOptions.RemovalAfterPrintingWithoutWriteOffName)
                ?? throw new CalvaraConfigurationException($"Could not found removal type by name : '{settings.ItemRemovalOptions.RemovalAfterPrintingWithoutWriteOffName}'. Check iiko office.");
        }

        /// <summary>
        /// Добавить модификатор с количеством.
        /// </summary>
        public void AddGroupModifier(IEditSession editSession, OrderId orderId, OrderItemId orderItemId, IReadOnlyList<OrderItemData> createdProductsList, string modifierNumber, int increaseOnAmount)
        {
            var order = operationService.GetOrderById(orderId.Value);

            var currentItemData = order.GetOrderItemById(createdProductsList, orderItemId);

            // Both lookups match by product number. The available entry supplies the limit; the
            // assigned entry is null when the modifier has not been added yet.
            var availableChildModifier = currentItemData.AvailableChildModifiers.FirstOrDefault(ax => ax.Product.Number == modifierNumber);
            var assignedModifier = currentItemData.AddedModifiersData.FirstOrDefault(ax => ax.Modifier.Number == modifierNumber);

            if (availableChildModifier == null)
            {
                throw new BusinessValidationException($"Modifier with number '{modifierNumber}' not found in available list for order item.");
            }

            var maxModifierAmount = availableChildModifier.MaximumAmount;

            var addedModifierAmount = 0;
            if (assignedModifier != null)
            {
                // Amount per unit, with any fraction dropped by the cast. For example, a stored
                // amount of 6 on an item amount of 2 gives 3.
                addedModifierAmount = (int)(assignedModifier.Amount / currentItemData.Amount);
            }

            // The request alone is checked against the maximum first, then the sum is checked
            // below. For example, with max 3, existing 2 and request 2, newAmount is 4, which
            // exceeds 3, so it throws.
            if (increaseOnAmount <= maxModifierAmount)
            {
                // An assigned modifier whose per-unit amount truncates to 0 is treated as a new
                // addition and goes to the add paths.
                if (assignedModifier != null && addedModifierAmount > 0)
                {
                    var newAmount = increaseOnAmount + addedModifierAmount;
                    if (newAmount <= maxModifierAmount)
                    {
                        editSession.ChangeOrderModifierItemAmount(
                            newAmount,
                            order,
                            (IOrderProductItemStub)currentItemData.Item,
                            assignedModifier.Item);
                    }
                    else
                    {
                        throw new BusinessValidationException($"Max modifier amount was exceeded. Current amount {addedModifierAmount} requested {increaseOnAmount}");
                    }
                }
                else
                {
                    // The parent group lookup result goes to both add paths unchanged.
                    var modifierGroup = operationService.TryGetParentByProduct(availableChildModifier.Product);
                    // Printed items use a separate session call that adds or updates.
                    if (currentItemData.IsPrinted)
                    {
                        editSession.AddOrUpdateModifierForPrintedItem(
                            increaseOnAmount,
                            order,
                            (IOrderProductItemStub)currentItemData.Item,
                            availableChildModifier.Product,
                            modifierGroup);
                    }
                    else
                    {
                        editSession.AddOrderModifierItem(
                            increaseOnAmount,
                            availableChildModifier.Product,
                            modifierGroup,
                            order,
                            (IOrderProductItemStub)currentItemData.Item);
                    }
                }
            }
            else
            {
                throw new BusinessValidationException(
                    $"Max modifier amount was exceeded. Current max limit amount {maxModifierAmount}, requested {increaseOnAmount}");
            }
        }

        /// <summary>
        /// Уменьшить количество модификатора.
        /// </summary>
        public void RemoveModifier(
            IEditSession editSession,
            OrderId orderId,
            IReadOnlyList<OrderItemData> createdProductsList,
            OrderItemId orderItemId,
            string modifierNumber,
            int decreaseOnAmount)
        {
            var order = operationService.GetOrderById(orderId.Value);

            // Throws if the modifier is not assigned; there is no check against the available list
            // here.
            var currentItemData = order.GetOrderItemById(createdProductsList, orderItemId);

            var assignedModifier = currentItemData.AddedModifiersData.FirstOrDefault(ax => ax.Modifier.Number == modifierNumber);

            if (assignedModifier == null)
            {
                throw new BusinessValidationException($"Modifier with number '{modifierNumber}' not found in assigned list for order item.");
            }

            // Per-unit amount, worked out the same way as when adding.
            var currentModifierAmount = (int)(assignedModifier.Amount / currentItemData.Amount);

            // Removing the full per-unit amount deletes the modifier. This only happens for items
            // that are IOrderProductItem; for any other item it just logs a warning and changes
            // nothing.
            if (decreaseOnAmount == currentModifierAmount)
            {
                if (currentItemData.Item is IOrderProductItem item)
                {
                    // Takes the first assigned modifier with this number that is not deleted. It
                    // may be null, and is passed on as is.
                    var itemModifier = item.AssignedModifiers.FirstOrDefault(x => !x.Deleted && x.Product.Number == modifierNumber);
                    // A printed item is deleted without write-off, using the removal type resolved
                    // at construction.
                    if (item.PrintTime != null)
                    {
                        editSession.DeletePrintedOrderModifierItem(string.Empty, WriteoffOptions.WithoutWriteoff(removalType), order, item, itemModifier);
                    }
                    else
                    {
                        editSession.DeleteOrderModifierItem(order, item, itemModifier);
                    }
                }
                else 
                {
                    this.log.Warn("Attempt to remove modifier from unfixed dish!");
                }
            }
            else if (decreaseOnAmount < currentModifierAmount)
            {
                // For example, a current amount of 3 reduced by 1 sets the per-unit amount to 2.
                var newModifierAmount = currentModifierAmount - decreaseOnAmount;

                editSession.ChangeOrderModifierItemAmount(newModifierAmount, order, (IOrderProductItemStub)currentItemData.Item, assignedModifier.Item);
            }
            else
            {
                // A request above the current per-unit amount throws and leaves the item
                // untouched.
                throw new BusinessValidationException($"Modifer with number: {modifierNumber} exceeds existing amount. New amount: {decreaseOnAmount}. Current modifiers count: {currentItemData.AddedModifiersData.Count}");
            }
        }
    }
}
