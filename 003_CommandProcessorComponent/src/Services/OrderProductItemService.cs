/*
 * Builds and edits the product items of an order inside a caller's edit session, translating text
 * commands into edit-session calls. AddProduct resolves the product code and size, adds the item,
 * and then FillGroupModifiers adds each allowed modifier. Default modifier amounts can be adjusted
 * by matching AddGroupModifier or RemoveModifier commands further along the shared command list;
 * each matching command is consumed from that list. The other public methods look up an existing
 * item by id to delete it, change its comment, size or amount, or remove all or part of an item
 * that has already been printed. Orders, products, sizes and removal types all come from the
 * injected operation service, and removal reasons and names come from the settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entities.Exceptions;
using InterComponentContracts.Dto.Order;
using InterComponentServices;
using InterComponentServices.Interfaces;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Editors.Stubs;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.Services
{
    public class OrderProductItemService
    {
        /// <summary>
        /// Supplies the default size, the default sauce name and the options used when removing
        /// printed items.
        /// </summary>
        private readonly Settings settings;
        private readonly ProductWithComboDataProvider productWithComboDataProvider;
        private readonly ILogger log;
        /// <summary>
        /// Source of orders, products, sizes, group modifiers and removal types for every method
        /// here.
        /// </summary>
        private readonly IOperationService singletonOperationService;
        private readonly IOrderItemMapService orderItemMapService;

        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException before the
        /// service can be used.
        /// </summary>
        public OrderProductItemService(
            ILogger log,
            ProductWithComboDataProvider productWithComboDataProvider,
            IOrderItemMapService orderItemMapService,
            Settings settings,
            IOperationService singletonOperationService)
        {
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.productWithComboDataProvider = productWithComboDataProvider ?? throw new ArgumentNullException(nameof(productWithComboDataProvider));
            this.orderItemMapService = orderItemMapService ?? throw new ArgumentNullException(nameof(orderItemMapService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.singletonOperationService = singletonOperationService ?? throw new ArgumentNullException(nameof(singletonOperationService));
        }

        /// <summary>
        /// Adds one product item to the order. The size is validated before anything is added, so
        /// an unknown code or size leaves the session untouched. The search string is built before
        /// productDto is appended to createdProductsList, so its item count covers only the items
        /// created before this one.
        /// </summary>
        public void AddProduct(
            IEditSession globalEditSession,
            int orderNumber,
            OrderId orderGuid,
            string productCode,
            OrderItemId orderItemId,
            int amount,
            string comment,
            int currentCommandPosition,
            List<string> commands,
            List<OrderItemData> createdProductsList,
            string sizeArgument = null,
            List<string> forbiddenModifiers = null)
        {
            var order = singletonOperationService.GetOrderById(orderGuid.Value);
            // The product code maps to a product id through the combo data provider; an unknown
            // code is treated as a configuration error.
            if (!productWithComboDataProvider.TryGetProductId(productCode, out var productId))
            {
                throw new CalvaraConfigurationException(InternalMessage.ProductNotFound);
            }
            var product = singletonOperationService.GetProductById(productId);

            IProductSize productSize = null;
            // Only products with a scale take a size; for others productSize stays null and the
            // item is added without one.
            if (product.Scale != null)
            {
                // A blank size argument falls back to the configured default size name, which must
                // also be one of the product's available sizes.
                var size = string.IsNullOrWhiteSpace(sizeArgument) ? settings.Size.ProductDefaultSize : sizeArgument;
                productSize = singletonOperationService.FindAvailableSizes(product).FirstOrDefault(ax => ax.Name == size);
                if (productSize == null)
                {
                    log.Warn($"Could not found size: {size}, in available size list. Scale: {product.Scale.Name}");
                    throw new BusinessValidationException(InternalMessage.ProductSizeNotFound);
                }
            }
            log.Info($"Try add to order. Name: '{product.Name}', Product code: '{productCode}', Size: '{productSize?.Name ?? "null"}', Amount: {amount}");
            // The new item is attached to the last guest of the order, or to no guest when the
            // order has none.
            var newProductItem = globalEditSession.AddOrderProductItem(orderItemId.Value, amount, product, order, order.Guests.LastOrDefault(), productSize);
            var modifiers = singletonOperationService.GetGroupModifiers(product, order.PriceCategory);
            var productDto = new OrderItemData(
                orderItemId.Value,
                newProductItem,
                amount,
                product,
                productSize,
                modifiers.SelectMany(ax => ax.Items).ToList());
            // comment is passed by ref because FillGroupModifiers may prepend the sauce marker;
            // the comment is written only after all modifiers are added, so that marker is
            // included.
            FillGroupModifiers(order, globalEditSession, modifiers, newProductItem, ref comment, productDto,
                currentCommandPosition, commands, GetSearchString(orderNumber, order, orderItemId, createdProductsList), amount, forbiddenModifiers);
            globalEditSession.ChangeOrderItemComment(comment, order, newProductItem);
            createdProductsList?.Add(productDto);
        }

        /// <summary>
        /// Builds the key that modifier commands must carry to target this item: order number,
        /// order id, item count and item id, separated by spaces. For example, order number 15 with
        /// 3 items and 2 previously created products gives "15 &lt;order guid&gt; 5 &lt;item
        /// guid&gt;".
        /// </summary>
        private string GetSearchString(int orderNumber, IOrder order, OrderItemId orderItemId, List<OrderItemData> createdProductsList)
        {
            var itemsCount = order.Items.Count;
            if (createdProductsList != null) {itemsCount += createdProductsList.Count;}
            return $"{orderNumber.ToString()} {order.Id.ToString("D")} {itemsCount} {orderItemId.Value.ToString("D")}";
        }

        /// <summary>
        /// Deletes an item that has not yet been printed. SingleOrDefault throws if two items share
        /// the id, and the cast throws if the item is not a product item. The DTO is built before
        /// deletion so it still reflects the item, and any discount recorded for the item id is
        /// dropped.
        /// </summary>
        public void DeleteProduct(IEditSession editSession,
            OrderId orderId,
            OrderItemId orderItemId,
            AppliedDiscountsContext appliedDiscountsContext,
            List<ItemDto> editSessionContextRemovedItemsList)
        {
            var order = singletonOperationService.GetOrderById(orderId.Value);
            var orderItemToDelete = order.Items.SingleOrDefault(ax => ax.Id == orderItemId.Value);
            if (orderItemToDelete == null) {throw new OrderItemNotFoundException(orderItemId);}

            var orderProduct = orderItemMapService.Create((IOrderProductItem)orderItemToDelete);
            editSession.DeleteOrderItem(order, orderItemToDelete);
            editSessionContextRemovedItemsList.Add(orderProduct);
            appliedDiscountsContext.AppliedDiscounts.Remove(orderItemToDelete.Id);
        }

        /// <summary>
        /// Sets a non-blank comment on an item. The item is resolved with GetOrderItemById using
        /// createdProductsList as well as the order.
        /// </summary>
        public void ChangeOrderItemComment(IEditSession eS,
            OrderId orderId,
            OrderItemId orderItemId,
            string comment, IReadOnlyList<OrderItemData> createdProductsList)
        {
            if (eS == null)
            {
                throw new ArgumentNullException(nameof(eS));
            }
            if (orderId == null)
            {
                throw new ArgumentNullException(nameof(orderId));
            }
            if (orderItemId == null)
            {
                throw new ArgumentNullException(nameof(orderItemId));
            }
            if (string.IsNullOrWhiteSpace(comment))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(comment));
            }
            var order = singletonOperationService.GetOrderById(orderId.Value);
            var orderItemData = order.GetOrderItemById(createdProductsList, orderItemId);
            eS.ChangeOrderItemComment(comment, order, orderItemData.Item);
        }

        /// <summary>
        /// Changes the size of a product item. The item must be a product item, its product must
        /// have a scale, and the size name must match one of the available sizes exactly, otherwise
        /// a not-found or business validation exception is thrown.
        /// </summary>
        public void ChangeOrderItemSize(IEditSession editSession,
            OrderId orderId,
            OrderItemId orderItemId,
            string sizeName)
        {
            var order = singletonOperationService.GetOrderById(orderId.Value);
            var orderItem = order.Items.FirstOrDefault(ax => ax.Id == orderItemId.Value) as IOrderProductItem;
            if (orderItem == null)
            {
                throw new OrderItemNotFoundException(orderItemId);
            }
            if (orderItem.Product.Scale == null)
            {
                throw new BusinessValidationException($"Product: {orderItem.Product.Name} is not scalable");
            }
            var productSize = singletonOperationService.FindAvailableSizes(orderItem.Product).FirstOrDefault(ax => ax.Name == sizeName);
            if (productSize == null)
            {
                throw new BusinessValidationException($"Could not found size with name: {sizeName}");
            }
            editSession.ChangeOrderCookingItemSize(productSize, orderItem, order);
        }

        /// <summary>
        /// Adds the modifiers of every group to the new product item, skipping those whose product
        /// number is in the forbidden list. Each modifier starts at its default amount, which may
        /// be adjusted by the first later command that targets it; only a positive final amount
        /// adds the modifier.
        /// </summary>
        private void FillGroupModifiers(
            IOrder order,
            IEditSession editSession,
            IReadOnlyList<IGroupModifier> groupModifiers,
            INewOrderProductItemStub productItem,
            ref string comment,
            OrderItemData orderItemData, int commandsPos,
            List<string> commands, string searchStr,
            int productItemAmount, List<string> forbiddenModifiersList = null)
        {
            foreach (var groupModifier in groupModifiers)
            {
                foreach (var itemModifier in groupModifier.Items)
                {
                    if (forbiddenModifiersList?.Contains(itemModifier.Product.Number) != true)
                    {
                        var isSauce = itemModifier.Product.Name == settings.Common.DefaultSauceName;
                        // For the default sauce in a group with a positive minimum, the minimum
                        // replaces the modifier's default. For example, minimum 2 with default 1
                        // starts the sauce at 2.
                        var modifierDefAmount = groupModifier.MinimumAmount > 0 && isSauce
                            ? groupModifier.MinimumAmount
                            : itemModifier.DefaultAmount;
                        // The search starts after the current command, so only commands that
                        // follow the one that added the product can adjust its modifiers.
                        int i = commandsPos + 1;
                        string increaseString = CreateIncreaseModifierQuantityCommandsString(searchStr, itemModifier);
                        string decreaseString = CreateDecreaseModifierQuantityCommandsString(searchStr, itemModifier);
                        for (; i < commands.Count; i++)
                        {
                            // The trailing space prevents a match on a longer modifier number that
                            // begins with the same digits.
                            if (commands[i].IndexOf(increaseString + " ", StringComparison.Ordinal) == 0 || commands[i].IndexOf(decreaseString + " ", StringComparison.Ordinal) == 0)
                            {
                                break;
                            }
                        }
                        if (i < commands.Count)
                        {
                            string commandValue;
                            if (commands[i].IndexOf(increaseString, StringComparison.Ordinal) == 0)
                            {
                                // The command is split into tokens: the keyword, the four
                                // search-string parts, the modifier number, then the value at
                                // index 6. For example, a sauce starting at 2 with
                                // "AddGroupModifier ... 3" ends at 5.
                                commandValue = commands[i].Split(' ')[6];
                                log.Info($"Found AddGroupModifier for {itemModifier.Product.Number} with value {commandValue}. Current amount {modifierDefAmount}");
                                modifierDefAmount += int.Parse(commandValue);
                            } 
                            else
                            {
                                // For the remove command, everything after the prefix and its
                                // space is parsed as the amount to subtract. A non-numeric value
                                // makes int.Parse throw.
                                commandValue = commands[i].Substring(decreaseString.Length + 1);
                                log.Info($"Found RemoveModifier for {itemModifier.Product.Number} with value {commandValue}. Current amount {modifierDefAmount}");
                                modifierDefAmount -= int.Parse(commandValue);
                            }
                            // The consumed command is removed from the caller's list, which shifts
                            // the positions of any later commands.
                            commands.Remove(commands[i]);
                        }
                        // An amount of zero or less, for example a default of 1 reduced by 1, adds
                        // no modifier and records no modifier data.
                        if (modifierDefAmount > 0)
                        {
                            var newOrderModifierItem = editSession.AddOrderModifierItem(modifierDefAmount,
                                itemModifier.Product, groupModifier.ProductGroup, order, productItem);
                            orderItemData.AddedModifiersData.Add(
                                new AddedModifierData(
                                    newOrderModifierItem,
                                    itemModifier.Product,
                                    modifierDefAmount,
                                    productItemAmount)
                            );

                            if (isSauce)
                            {
                                comment = InitSauceComment(modifierDefAmount, comment);
                            }
                        }
                    }
                    else
                    {
                        log.Info($"Modifier {itemModifier.Product.Name} with code: {itemModifier.Product.Number} forbidden");
                    }
                }
            }
        }

        /// <summary>
        /// Prefix of a command that lowers the amount of this modifier on the item identified by
        /// searchStr.
        /// </summary>
        private string CreateDecreaseModifierQuantityCommandsString(string searchStr, IChildModifier itemModifier)
        {
            return "RemoveModifier " + searchStr + " " + itemModifier.Product.Number;
        }

        /// <summary>
        /// Prefix of a command that raises the amount of this modifier on the item identified by
        /// searchStr.
        /// </summary>
        private string CreateIncreaseModifierQuantityCommandsString(string searchStr, IChildModifier itemModifier)
        {
            return "AddGroupModifier " + searchStr + " " + itemModifier.Product.Number;
        }

        /// <summary>
        /// Sets a new amount on an item resolved the same way as in ChangeOrderItemComment. Zero
        /// passes validation here; only a negative amount throws.
        /// </summary>
        public void ChangeOrderItemAmount(
            IEditSession editSession,
            OrderId orderGuid,
            OrderItemId orderItemId,
            int amount, IReadOnlyList<OrderItemData> createdProductsList)
        {
            if (editSession == null)
            {
                throw new ArgumentNullException(nameof(editSession));
            }
            if (orderGuid == null)
            {
                throw new ArgumentNullException(nameof(orderGuid));
            }
            if (orderItemId == null)
            {
                throw new ArgumentNullException(nameof(orderItemId));
            }
            if (amount < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(amount));
            }

            var order = singletonOperationService.GetOrderById(orderGuid.Value);
            var orderItemData = order.GetOrderItemById(createdProductsList, orderItemId);

            editSession.ChangeOrderCookingItemAmount(amount, orderItemData.Item, order);
        }

        /// <summary>
        /// Prepends the sauce marker with the sauce amount, for example amount 2 on "no onion"
        /// gives "Соусы=0/0/2;no onion". A blank comment, or one that already contains the marker,
        /// is returned unchanged, so at most one marker is added.
        /// </summary>
        private string InitSauceComment(int modifierAmount, string commentBase)
        {
            if (!string.IsNullOrWhiteSpace(commentBase) && !commentBase.Contains("Соусы="))
            {
                return string.Concat("Соусы=0/0/", modifierAmount.ToString(), ";", commentBase);
            }
            return commentBase;
        }

        /// <summary>
        /// Removes an item that has already been printed, using the configured removal reason and
        /// removal type without write-off. The removal type is looked up first, so a missing
        /// configuration fails before the order items are examined. Unlike DeleteProduct, a null
        /// discounts context is tolerated.
        /// </summary>
        public void DeletePrintedOrderItem(IEditSession editSession, OrderId orderId, OrderItemId orderItemId, AppliedDiscountsContext appliedDiscountsContext, List<ItemDto> removedItemsList)
        {
            var currentOrder = singletonOperationService.GetOrderById(orderId.Value);
            var removalType = GetRemovalType();
            var orderItemForDeletionReason = currentOrder.Items.FirstOrDefault(ax => ax.Id == orderItemId.Value);
            if (orderItemForDeletionReason == null)
            {
                throw new OrderItemNotFoundException(orderItemId);
            }
            var orderItem = orderItemForDeletionReason as IOrderProductItem;
            var orderItemDto = orderItemMapService.Create(orderItem);
            var removalReason = settings.ItemRemovalOptions.RemovalAfterPrintingReason;
            editSession.DeletePrintedOrderItems(removalReason, WriteoffOptions.WithoutWriteoff(removalType),
                currentOrder, new List<IOrderRootItemStub>(){ orderItemForDeletionReason });
            removedItemsList.Add(orderItemDto);
            appliedDiscountsContext?.AppliedDiscounts.Remove(orderItemForDeletionReason.Id);
        
        }

        /// <summary>
        /// Reduces a printed cooking item to newOrderItemAmount by splitting off the difference and
        /// deleting that part as printed. For example, amount 5 reduced to 2 splits off 3. Items
        /// with status Added have not been printed and must use ChangeOrderItemAmount instead, and
        /// the new amount must be strictly lower than the current one.
        /// </summary>
        public void DecreasePrintedOrderItemAmount(IEditSession eS, OrderId orderId, OrderItemId orderItemId, int newOrderItemAmount)
        {
            var currentOrder = singletonOperationService.GetOrderById(orderId.Value);
            var orderItemForDeletionReason = currentOrder.Items.SingleOrDefault(ax => ax.Id == orderItemId.Value) as IOrderCookingItem;
            if (orderItemForDeletionReason == null) {throw new OrderItemNotFoundException(orderItemId);}
            if (orderItemForDeletionReason.Status == OrderItemStatus.Added)
            {
                throw new BusinessValidationException(
                    "The order item was not printed. Please use the «ChangeOrderItemAmount» command.");
            }
            if (newOrderItemAmount >= orderItemForDeletionReason.Amount)
            {
                throw new BusinessValidationException(
                    $"The amount of the new order item should be less than the amount of the current item.");
            }

            var decreaseOrderAmount = orderItemForDeletionReason.Amount - newOrderItemAmount;
            var divider = eS.SplitOrderCookingItem(decreaseOrderAmount, currentOrder, orderItemForDeletionReason);
            var removalReason = settings.ItemRemovalOptions.RemovalAfterPrintingReason;
            var removalType = GetRemovalType();
            eS.DeletePrintedOrderItems(removalReason, WriteoffOptions.WithoutWriteoff(removalType), currentOrder, new[] { divider });
        }

        /// <summary>
        /// Finds the active removal type named in the settings. SingleOrDefault throws if more than
        /// one active type has that name, and no match throws a configuration exception.
        /// </summary>
        private IRemovalType GetRemovalType()
        {
            var removalType = singletonOperationService.GetActiveRemovalTypes().SingleOrDefault(ax =>
                ax.Name == settings.ItemRemovalOptions.RemovalAfterPrintingWithoutWriteOffName);
            if (removalType == null) {
                throw new CalvaraConfigurationException($"Could not found removal type with name: '{settings.ItemRemovalOptions.RemovalAfterPrintingWithoutWriteOffName}'");
            }
            return removalType;
        }
    }
}
