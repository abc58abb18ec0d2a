/*
 * Builds, rebuilds and resizes an order's combos through an edit session. For each group of a
 * combo specification, ChangeCombo and MakeCombo pick the order item that fills the group and look
 * up its combo price by product code and size. They map that item to combo order items and collect
 * two things: a map from group to item, and a list of group infos. The group infos go to the
 * specification client, and the price it returns is applied through the edit session.
 * ChangeComboAmount only finds the combo and passes the new amount on.
 */
using Entities.Exceptions;
using InterComponentServices;
using InterComponentServices.Interfaces;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Editors.Stubs;
using Brarovo.Front.Api.Integration.Combo;
using Brarovo.Front.Api.Integration.Combo.Common;
using Brarovo.Front.Api.Integration.Combo.Rest;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Integration.Combo.Rest.ComboCheckAndPrice;

namespace CommandProcessorComponent.Services
{
    /// <summary>
    /// Работа с комбо.
    /// </summary>
    public class OrderComboService
    {
        private readonly IOperationService singletonOperationService;
        private readonly ILogger log;

        private readonly ComboSpecificationProvider comboSpecificationProvider;
        private readonly IComboSpecificationClient comboSpecificationClient;
        private readonly IComboOrderItemMapper comboOrderItemMapper;

        public OrderComboService(IOperationService singletonOperationService,
            ILogger log, 
            ComboSpecificationProvider comboSpecificationProvider, 
            IComboSpecificationClient comboSpecificationClient, 
            IComboOrderItemMapper comboOrderItemMapper)
        {
            this.singletonOperationService = singletonOperationService ?? throw new ArgumentNullException(nameof(singletonOperationService));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.comboSpecificationProvider = comboSpecificationProvider ?? throw new ArgumentNullException(nameof(comboSpecificationProvider));
            this.comboSpecificationClient = comboSpecificationClient ?? throw new ArgumentNullException(nameof(comboSpecificationClient));
            this.comboOrderItemMapper = comboOrderItemMapper ?? throw new ArgumentNullException(nameof(comboOrderItemMapper));
        }


        /// <summary>
        /// Each specification group is filled by the first argument whose ComboStepIndex equals the
        /// group's position. A group with no such argument keeps the item the combo already holds
        /// at the same position. Throws if the combo or its specification cannot be found.
        /// </summary>
        public void ChangeCombo(
            IEditSession editSession,
            OrderId orderId,
            OrderComboId orderComboId,
            string comboSize,
            IReadOnlyList<ChangeComboStepArgument> args,
            IReadOnlyList<OrderItemData> createdProductsList)
        {
            var order = singletonOperationService.GetOrderById(orderId.Value);
            var orderCombo = order.Combos.FirstOrDefault(ax => ax.Id == orderComboId.Value);
            if (orderCombo == null)
            {
                throw new OrderComboNotFoundException(orderComboId);
            }

            var comboSpecification = this.comboSpecificationProvider.FindComboBySourceActionId(orderCombo.SourceActionId);
            if (comboSpecification == null)
            {
                throw new ComboSpecificationNotFoundException(orderCombo.SourceActionId);
            }
            
            var orderRootItemsByGroups = new Dictionary<ComboGroupIdAndName, IOrderCookingItemStub>();
            var comboGroupInfos = new List<ComboGroupInfo>();
            
            for (var comboSpecStepIndex = 0; comboSpecStepIndex < comboSpecification.Groups.Count; comboSpecStepIndex++)
            {
                var comboStep = comboSpecification.Groups[comboSpecStepIndex];

                var argIndex = 0;
                // Linear scan for a matching argument. If none matches, argIndex ends equal to
                // args.Count. For example, arguments with step indexes [2, 0] and step 1 give
                // argIndex 2, which equals Count, so the existing item is kept.
                while (argIndex < args.Count && args[argIndex].ComboStepIndex != comboSpecStepIndex)
                {
                    argIndex++;
                }

                List<(IProduct product, int amount)> modifiers;
                IProduct orderProduct;
                string actualProductSize;
                if (argIndex >= args.Count)
                {
                    // Assumes the combo's OrderRootItemsByGroups entries are in the same order as
                    // the specification's groups. ElementAt throws if there are fewer entries than
                    // groups, and First throws if no product item has that id.
                    var currentItem = order.Items
                        .OfType<IOrderProductItem>()
                        .First(bx => bx.Id == orderCombo.OrderRootItemsByGroups.ElementAt(comboSpecStepIndex).Value);

                    var comboGroupKey = new ComboGroupIdAndName(comboStep.Id, comboStep.Name);
                    orderRootItemsByGroups.Add(comboGroupKey, currentItem);
                    orderProduct = currentItem.Product;
                    // A kept item keeps its own size.
                    actualProductSize = currentItem.Size?.Name;
                    modifiers = currentItem.AssignedModifiers.Select(ax => (ax.Product, (int)ax.Amount)).ToList();

                    log.Info("Added to combo items list: {0} - {1} {2}", comboSpecStepIndex, comboStep.Id.ToString(), currentItem.Product.Name);
                }
                else
                {
                    // An empty item id marks an optional group left unfilled. The group is then
                    // missing from both the item map and the group infos sent for pricing.
                    if (args[argIndex].OrderItemId.Value == Guid.Empty)
                    {
                        log.Info("This product was not mandatory.");
                        continue;
                    }

                    var orderItemData = order.GetOrderItemById(createdProductsList, args[argIndex].OrderItemId);

                    orderProduct = orderItemData.Product;
                    actualProductSize = args[argIndex].ProductSize;

                    modifiers = orderItemData.AddedModifiersData.Select(ax => (ax.Modifier, ax.Amount)).ToList();

                    var comboGroupKey = new Brarovo.Front.Api.Data.Orders.ComboGroupIdAndName(comboStep.Id, comboStep.Name);
                    orderRootItemsByGroups.Add(comboGroupKey, orderItemData.Item);
                }

                // Looks the group up again by id, then the product by its number, then the size.
                // The price is null if any step finds nothing, and that null is passed to the
                // mapper as is.
                var comboProductPrice = comboSpecification.Groups.FirstOrDefault(ax => ax.Id == comboStep.Id)?
                        .Products.FirstOrDefault(ax => ax.Code == orderProduct.Number)?
                        .SizeMap.FirstOrDefault(ax => ax.ProductSize == actualProductSize)?
                        .Price;

                // The quantity mapped is the combo's amount, not the item's own amount.
                var comboOrderItems = this.comboOrderItemMapper.MapToComboOrderItems(
                    orderProduct,
                    orderCombo.Amount,
                    modifiers,
                    actualProductSize,
                    comboProductPrice);

                comboGroupInfos.Add(new ComboGroupInfo(comboStep.Id, comboOrderItems));
            }

            // Items are written to the session before the price is checked. If CheckComboRequest
            // fails, the session holds the updated items with the old price.
            editSession.UpdateOrderComboItems(
                orderCombo.Id,
                orderRootItemsByGroups,
                order);
            
            var comboPrice = this.comboSpecificationClient.CheckComboRequest(orderCombo.SourceActionId, comboSize, comboGroupInfos);
            this.log.Debug($"Combo price: {comboPrice}");

            editSession.ChangeComboPrice(comboPrice, orderCombo, order);

            // The size changes only when the requested name differs. A combo with no size compares
            // null with comboSize and so takes this branch, and First throws if no product size
            // has that name.
            if (orderCombo.Size?.Name != comboSize)
            {
                log.Info($"Need to change order combo size. Preview size name: {orderCombo.Size?.Name}");
                var size = singletonOperationService.GetProductSizes().First(ax => ax.Name == comboSize);
                editSession.ChangeComboSize(size, orderCombo, order);
            }
        }

        /// <summary>
        /// Arguments are read by group position, and ComboStepIndex is ignored. orderItems
        /// therefore needs at least as many entries as the specification has groups. The amount is
        /// used for every mapped item and for the new combo itself.
        /// </summary>
        public void MakeCombo(
            IEditSession editSession, 
            OrderId orderId, 
            IReadOnlyList<ChangeComboStepArgument> orderItems, 
            string comboCode, 
            int amount, 
            string comboSize, 
            IReadOnlyList<OrderItemData> createdProductsList)
        {
            var comboSpec = comboSpecificationProvider.FindComboSpecificationByCode(comboCode);
            if (comboSpec == null)
            {
                throw new ComboSpecificationNotFoundException(comboCode);
            }

            var order = singletonOperationService.GetOrderById(orderId.Value);

            var orderRootItemsByGroups = new Dictionary<ComboGroupIdAndName, IOrderCookingItemStub>();
            var comboGroupInfos = new List<ComboGroupInfo>();
            for (var comboSpecStepIndex = 0; comboSpecStepIndex < comboSpec.Groups.Count; comboSpecStepIndex++)
            {
                if (orderItems[comboSpecStepIndex].OrderItemId.Value == Guid.Empty)
                {
                    log.Info("The step was skipped because the guid was empty.");
                    continue;
                }

                var orderItem = order.GetOrderItemById(createdProductsList, orderItems[comboSpecStepIndex].OrderItemId);

                var comboSpecStep = comboSpec.Groups[comboSpecStepIndex];

                // Throws if the item's product is not listed in this group of the specification.
                var comboProduct = comboSpecStep.Products.First(ax=> ax.Code == orderItem.Product.Number);
                var actualProductSize = orderItems[comboSpecStepIndex].ProductSize;

                // The price is null when the requested size is missing from the product's SizeMap.
                var comboItemPrice = comboProduct.SizeMap.FirstOrDefault(i => i.ProductSize == actualProductSize)?.Price;

                var modifiers = orderItem.AddedModifiersData.Select(ax => (ax.Modifier, ax.Amount)).ToList();
                var comboOrderItems = this.comboOrderItemMapper.MapToComboOrderItems(
                    orderItem.Product, 
                    amount, 
                    modifiers, 
                    actualProductSize, 
                    comboItemPrice);

                var comboGroupKey = new ComboGroupIdAndName(comboSpecStep.Id, comboSpecStep.Name);
                orderRootItemsByGroups.Add(comboGroupKey, orderItem.Item);
                comboGroupInfos.Add(new ComboGroupInfo(comboSpecStep.Id, comboOrderItems));
            }

            var price = this.comboSpecificationClient.CheckComboRequest(comboSpec.SourceActionId, comboSize, comboGroupInfos);
            this.log.Debug($"Combo price: {price}");

            // Resolved after pricing but before the combo is added. An unknown size name throws
            // here, and nothing is added.
            var productSize = singletonOperationService.GetProductSizes().First(ax => ax.Name == comboSize);

            // The combo gets a new Guid, receives SourceActionId in two arguments, and is attached
            // to the order's first guest, so the order must have at least one guest.
            editSession.AddOrderCombo(
                Guid.NewGuid(),
                comboSpec.Name,
                amount,
                price,
                comboSpec.SourceActionId,
                comboSpec.SourceActionId,
                orderRootItemsByGroups,
                order,
                order.Guests[0],
                productSize);
        }

        /// <summary>
        /// Finds the combo in the order and forwards the amount unchanged to the edit session.
        /// Throws if the combo is missing.
        /// </summary>
        public void ChangeComboAmount(
            IEditSession editSession,
            OrderId orderId,
            OrderComboId orderComboId,
            int amount)
        {
            var order = singletonOperationService.GetOrderById(orderId.Value);
            var orderCombo = order.Combos.FirstOrDefault(ax => ax.Id == orderComboId.Value);
            if (orderCombo == null)
            {
                throw new OrderComboNotFoundException(orderComboId);
            }

            editSession.ChangeComboAmount(amount, orderCombo, order);
        }
    }
}
