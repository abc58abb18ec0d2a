// Stand-in for the cash-register host's API and the host itself: the edit session's changes of orders, their items,
// modifiers, combos, discounts, payments and deliveries, applied on submit like the others.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Editors.Stubs;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Host;

namespace Brarovo.Front.Api.Editors
{
    public partial interface IEditSession
    {
        /// <summary>
        /// A new order at the tables (none: the group's default table).
        /// </summary>
        INewOrderStub CreateOrder(IReadOnlyList<ITable> tables, bool? printReceipt, bool pickAtTable, bool? anonymous);

        INewDeliveryOrderStub CreateDeliveryOrder(string externalNumber, DateTime createdTime, string phone, string address, DateTime expectedDeliverTime, IOrderType orderType, string comment = null);

        void ChangeOrderOriginName(string originName, IOrderStub order);

        void SetOrderType(IOrderType orderType, IOrderStub order);

        void ChangeCookingPriority(int priority, bool isTopPriority, IOrderStub order);

        void ChangeOrderComment(string comment, IOrderStub order);

        void ChangeOrderExternalNumber(string externalNumber, IOrderStub order);

        void ChangeOrderTables(IOrderStub order, IReadOnlyList<ITable> tables);

        /// <summary>
        /// Sets the price category; the order's items not yet printed get its prices.
        /// </summary>
        void ChangePriceCategory(IPriceCategory priceCategory, IOrderStub order);

        /// <summary>
        /// Puts the order into the group of the parent order (null: takes it out of its group).
        /// </summary>
        void MarkOrderAsAdditional(IOrderStub order, IOrder parentOrder);

        void ChangeDeliveryPhone(string phone, IOrderStub order);

        void ChangeDeliveryComment(string comment, IOrderStub order);

        void ChangeDeliveryExpectedDeliverTime(DateTime time, IOrderStub order);

        /// <summary>
        /// Adds a product item under the given id.
        /// </summary>
        INewOrderProductItemStub AddOrderProductItem(Guid id, decimal amount, IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize productSize);

        void ChangeOrderItemComment(string comment, IOrderStub order, IOrderCookingItemStub item);

        /// <summary>
        /// The amount of an item not yet printed.
        /// </summary>
        void ChangeOrderCookingItemAmount(decimal amount, IOrderCookingItemStub item, IOrderStub order);

        void ChangeOrderCookingItemSize(IProductSize size, IOrderCookingItemStub item, IOrderStub order);

        /// <summary>
        /// Removes an item not yet printed.
        /// </summary>
        void DeleteOrderItem(IOrderStub order, IOrderRootItemStub item);

        /// <summary>
        /// Removes printed items: they stay on the order as deleted.
        /// </summary>
        void DeletePrintedOrderItems(string comment, WriteoffOptions writeoffOptions, IOrderStub order, IEnumerable<IOrderRootItemStub> orderItems);

        /// <summary>
        /// Splits the amount off a printed item into a new item of its own, which is returned.
        /// </summary>
        IOrderCookingItemStub SplitOrderCookingItem(decimal amount, IOrderStub order, IOrderCookingItem item);

        /// <summary>
        /// Adds the amount of the modifier to each unit of the item; a modifier's Amount is for the whole item.
        /// </summary>
        IOrderModifierItemStub AddOrderModifierItem(int amount, IProduct modifier, IProductGroup modifierGroup, IOrderStub order, IOrderProductItemStub item);

        /// <summary>
        /// Sets the amount of the modifier on a printed item, adding it when the item has none.
        /// </summary>
        void AddOrUpdateModifierForPrintedItem(int amount, IOrderStub order, IOrderProductItemStub item, IProduct modifier, IProductGroup modifierGroup);

        void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderProductItemStub item, IOrderModifierItemStub modifier);

        void DeleteOrderModifierItem(IOrderStub order, IOrderProductItemStub item, IOrderModifierItemStub modifier);

        void DeletePrintedOrderModifierItem(string comment, WriteoffOptions writeoffOptions, IOrderStub order, IOrderProductItemStub item, IOrderModifierItemStub modifier);

        void AddOrderCombo(Guid id, string name, int amount, decimal price, Guid programId, Guid sourceActionId,
            IReadOnlyDictionary<ComboGroupIdAndName, IOrderCookingItemStub> rootItemsByGroups, IOrderStub order, IOrderGuestItemStub guest, IProductSize size);

        void UpdateOrderComboItems(Guid comboId, IReadOnlyDictionary<ComboGroupIdAndName, IOrderCookingItemStub> rootItemsByGroups, IOrderStub order);

        void ChangeComboPrice(decimal price, IOrderCombo combo, IOrderStub order);

        void ChangeComboSize(IProductSize size, IOrderCombo combo, IOrderStub order);

        void ChangeComboAmount(int amount, IOrderCombo combo, IOrderStub order);

        /// <summary>
        /// Removes the combo; its items stay on the order.
        /// </summary>
        void DeleteOrderCombo(IOrderCombo combo, IOrderStub order);

        /// <summary>
        /// A discount of the sum on the whole order.
        /// </summary>
        void AddFlexibleSumDiscount(decimal sum, IDiscountType discountType, IOrderStub order);

        /// <summary>
        /// Shares the order's discount of the type out among its items.
        /// </summary>
        void ChangeSelectiveDiscount(IReadOnlyList<(Guid OrderItemId, decimal Sum)> sumByOrderItem, IOrderStub order, IDiscountType discountType);

        IPaymentItemStub AddPaymentItem(decimal sum, object additionalData, IPaymentType paymentType, IOrderStub order, bool? isPrepay);

        /// <summary>
        /// A payment made outside (processed there already when isProcessedExternally is set).
        /// </summary>
        IPaymentItemStub AddExternalPaymentItem(decimal sum, bool isProcessedExternally, IPaymentItemAdditionalData additionalData = null, bool? isPrepay = null,
            IPaymentType paymentType = null, IOrderStub orderStub = null);

        /// <summary>
        /// Removes a payment not yet processed.
        /// </summary>
        void DeletePaymentItem(IPaymentItem payment, IOrderStub order);

        void DeleteExternalPaymentItem(IPaymentItem payment, IOrderStub order);
    }
}

namespace Brarovo.Front.Api.Host
{
    public sealed partial class EditSession
    {
        public INewOrderStub CreateOrder(IReadOnlyList<ITable> tables, bool? printReceipt, bool pickAtTable, bool? anonymous)
        {
            var stub = CreateOrder();
            Record(r =>
            {
                var order = host.OrderForChange(stub.Id, r);
                order.TableList.AddRange(tables?.Count > 0 ? tables : new[] { host.Data.TerminalsGroup.DefaultTable }.Where(t => t != null));
            });
            return stub;
        }

        public INewDeliveryOrderStub CreateDeliveryOrder(string externalNumber, DateTime createdTime, string phone, string address, DateTime expectedDeliverTime, IOrderType orderType, string comment = null)
        {
            var stub = new NewDeliveryStub(Guid.NewGuid());
            Record(r =>
            {
                var order = host.NewDeliveryOrder(stub.Id);
                order.ExternalNumber = externalNumber;
                order.Phone = phone;
                order.ExpectedDeliverTime = expectedDeliverTime;
                order.OrderType = orderType;
                order.DeliveryComment = comment;
                r.Orders[stub.Id] = order;
            });
            return stub;
        }

        public void ChangeOrderOriginName(string originName, IOrderStub order) => Change(order, o => o.OriginName = originName);

        public void SetOrderType(IOrderType orderType, IOrderStub order) => Change(order, o => o.OrderType = orderType);

        public void ChangeCookingPriority(int priority, bool isTopPriority, IOrderStub order) => Change(order, o =>
        {
            o.CookingPriority = priority;
            o.IsTopCookingPriority = isTopPriority;
        });

        public void ChangeOrderComment(string comment, IOrderStub order) => Change(order, o => o.Comment = comment);

        public void ChangeOrderExternalNumber(string externalNumber, IOrderStub order) => Change(order, o => o.ExternalNumber = externalNumber);

        public void ChangeOrderTables(IOrderStub order, IReadOnlyList<ITable> tables) => Change(order, o =>
        {
            if (tables == null || tables.Count == 0 || tables.Any(t => t == null))
                throw new InvalidOperationException("An order needs a table.");
            o.TableList.Clear();
            o.TableList.AddRange(tables);
        });

        public void ChangePriceCategory(IPriceCategory priceCategory, IOrderStub order) => Change(order, o =>
        {
            o.PriceCategory = priceCategory;
            foreach (var item in o.ItemList.OfType<OrderProductItem>().Where(i => i.PrintTime == null))
                item.Price = host.GetPrice(item.Product, item.Size, priceCategory, DateTime.Now);
        });

        public void MarkOrderAsAdditional(IOrderStub order, IOrder parentOrder) => Change(order, o => o.GroupOrderId = parentOrder?.Id);

        public void ChangeDeliveryPhone(string phone, IOrderStub order) => Change(order, o => Delivery(o).Phone = phone);

        public void ChangeDeliveryComment(string comment, IOrderStub order) => Change(order, o => Delivery(o).DeliveryComment = comment);

        public void ChangeDeliveryExpectedDeliverTime(DateTime time, IOrderStub order) => Change(order, o => Delivery(o).ExpectedDeliverTime = time);

        public INewOrderProductItemStub AddOrderProductItem(Guid id, decimal amount, IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize productSize)
        {
            if (amount <= 0) throw new ArgumentOutOfRangeException(nameof(amount));
            if ((product.Scale == null) != (productSize == null))
                throw new InvalidOperationException($"Product {product.Number} needs {(product.Scale == null ? "no size" : "a size")}.");
            var stub = new NewItemStub(id);
            Change(order, o =>
            {
                if (host.IsStopped(product, productSize))
                    throw new InvalidOperationException($"Продукт в стоп-листе: {product.Name}.");
                if (o.ItemList.Any(i => i.Id == id))
                    throw new InvalidOperationException($"Order {o.Number} has an item {id} already.");
                o.ItemList.Add(new OrderProductItem
                {
                    Id = id,
                    Order = o,
                    Product = product,
                    Size = productSize,
                    Amount = amount,
                    Price = host.GetPrice(product, productSize, o.PriceCategory, DateTime.Now),
                    GuestId = guest?.Id,
                    FixedGroupModifiers = host.GetGroupModifiers(product, o.PriceCategory).Cast<GroupModifier>().ToList()
                });
            });
            return stub;
        }

        public void ChangeOrderItemComment(string comment, IOrderStub order, IOrderCookingItemStub item) =>
            Change(order, o => Item(o, item.Id).Comment = new ItemComment { Comment = comment });

        public void ChangeOrderCookingItemAmount(decimal amount, IOrderCookingItemStub item, IOrderStub order) => Change(order, o =>
        {
            if (amount <= 0) throw new InvalidOperationException("An item's amount must be above zero.");
            var stored = NotPrinted(o, Item(o, item.Id));
            stored.ModifierList.ForEach(m => m.Amount = m.Amount / stored.Amount * amount);
            stored.Amount = amount;
        });

        public void ChangeOrderCookingItemSize(IProductSize size, IOrderCookingItemStub item, IOrderStub order) => Change(order, o =>
        {
            var stored = NotPrinted(o, Item(o, item.Id));
            stored.Size = size;
            stored.Price = host.GetPrice(stored.Product, size, o.PriceCategory, DateTime.Now);
        });

        public void DeleteOrderItem(IOrderStub order, IOrderRootItemStub item) => Change(order, o =>
        {
            var combo = o.ComboList.OfType<OrderCombo>().FirstOrDefault(c => c.Items.ContainsValue(item.Id));
            if (combo != null)
                throw new InvalidOperationException($"Item {item.Id} is in combo {combo.Name}.");
            o.ItemList.Remove(NotPrinted(o, Item(o, item.Id)));
        });

        public void DeletePrintedOrderItems(string comment, WriteoffOptions writeoffOptions, IOrderStub order, IEnumerable<IOrderRootItemStub> orderItems)
        {
            var ids = orderItems.Select(i => i.Id).ToList();
            Change(order, o =>
            {
                foreach (var id in ids)
                {
                    var item = Item(o, id);
                    item.Deleted = true;
                    item.ModifierList.ForEach(m => m.Deleted = true);
                }
            });
        }

        public IOrderCookingItemStub SplitOrderCookingItem(decimal amount, IOrderStub order, IOrderCookingItem item)
        {
            var stub = new NewItemStub(Guid.NewGuid());
            Change(order, o =>
            {
                var stored = Item(o, item.Id);
                if (amount <= 0 || amount >= stored.Amount)
                    throw new InvalidOperationException($"Cannot split {amount} off an item of {stored.Amount}.");
                var part = new OrderProductItem
                {
                    Id = stub.Id, Order = o, Product = stored.Product, Size = stored.Size, Amount = amount, Price = stored.Price, Comment = stored.Comment,
                    GuestId = stored.GuestId, PrintTime = stored.PrintTime, FixedGroupModifiers = stored.FixedGroupModifiers
                };
                part.ModifierList.AddRange(stored.ModifierList.Select(m => new OrderModifierItem { Id = Guid.NewGuid(), Product = m.Product, Amount = m.Amount / stored.Amount * amount, Price = m.Price, Deleted = m.Deleted }));
                stored.ModifierList.ForEach(m => m.Amount = m.Amount / stored.Amount * (stored.Amount - amount));
                stored.Amount -= amount;
                o.ItemList.Insert(o.ItemList.IndexOf(stored) + 1, part);
            });
            return stub;
        }

        public IOrderModifierItemStub AddOrderModifierItem(int amount, IProduct modifier, IProductGroup modifierGroup, IOrderStub order, IOrderProductItemStub item)
        {
            if (amount <= 0) throw new ArgumentOutOfRangeException(nameof(amount));
            var stub = new ModifierStub(Guid.NewGuid());
            Change(order, o => AddModifier(o, Item(o, item.Id), stub.Id, modifier, amount));
            return stub;
        }

        public void AddOrUpdateModifierForPrintedItem(int amount, IOrderStub order, IOrderProductItemStub item, IProduct modifier, IProductGroup modifierGroup) => Change(order, o =>
        {
            var stored = Item(o, item.Id);
            var existing = stored.ModifierList.FirstOrDefault(m => !m.Deleted && m.Product.Id == modifier.Id);
            if (existing != null)
                existing.Amount = amount * stored.Amount;
            else
                AddModifier(o, stored, Guid.NewGuid(), modifier, amount);
        });

        public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderProductItemStub item, IOrderModifierItemStub modifier) => Change(order, o =>
        {
            if (amount <= 0) throw new InvalidOperationException("A modifier's amount must be above zero.");
            Modifier(o, item, modifier).Amount = amount * Item(o, item.Id).Amount;
        });

        public void DeleteOrderModifierItem(IOrderStub order, IOrderProductItemStub item, IOrderModifierItemStub modifier) => Change(order, o =>
        {
            var stored = Item(o, item.Id);
            stored.ModifierList.Remove(Modifier(o, item, modifier));
        });

        public void DeletePrintedOrderModifierItem(string comment, WriteoffOptions writeoffOptions, IOrderStub order, IOrderProductItemStub item, IOrderModifierItemStub modifier) =>
            Change(order, o => Modifier(o, item, modifier).Deleted = true);

        public void AddOrderCombo(Guid id, string name, int amount, decimal price, Guid programId, Guid sourceActionId,
            IReadOnlyDictionary<ComboGroupIdAndName, IOrderCookingItemStub> rootItemsByGroups, IOrderStub order, IOrderGuestItemStub guest, IProductSize size)
        {
            if (amount <= 0) throw new ArgumentOutOfRangeException(nameof(amount));
            var items = rootItemsByGroups.ToDictionary(p => p.Key, p => p.Value.Id);
            Change(order, o =>
            {
                foreach (var itemId in items.Values)
                    Item(o, itemId);
                o.ComboList.Add(new OrderCombo
                {
                    Id = id, Name = name, Amount = amount, Price = price, ProgramId = programId, SourceActionId = sourceActionId, Size = size, GuestId = guest?.Id, Items = items
                });
            });
        }

        public void UpdateOrderComboItems(Guid comboId, IReadOnlyDictionary<ComboGroupIdAndName, IOrderCookingItemStub> rootItemsByGroups, IOrderStub order)
        {
            var items = rootItemsByGroups.ToDictionary(p => p.Key, p => p.Value.Id);
            Change(order, o =>
            {
                foreach (var itemId in items.Values)
                    Item(o, itemId);
                Combo(o, comboId).Items = items;
            });
        }

        public void ChangeComboPrice(decimal price, IOrderCombo combo, IOrderStub order) => Change(order, o => Combo(o, combo.Id).Price = price);

        public void ChangeComboSize(IProductSize size, IOrderCombo combo, IOrderStub order) => Change(order, o => Combo(o, combo.Id).Size = size);

        public void ChangeComboAmount(int amount, IOrderCombo combo, IOrderStub order) => Change(order, o =>
        {
            if (amount <= 0) throw new InvalidOperationException("A combo's amount must be above zero.");
            Combo(o, combo.Id).Amount = amount;
        });

        public void DeleteOrderCombo(IOrderCombo combo, IOrderStub order) => Change(order, o => o.ComboList.Remove(Combo(o, combo.Id)));

        public void AddFlexibleSumDiscount(decimal sum, IDiscountType discountType, IOrderStub order) => Change(order, o =>
        {
            if (sum <= 0) throw new InvalidOperationException("A discount's sum must be above zero.");
            if (o.DiscountList.Any(d => d.Discount.DiscountType.Id == discountType.Id))
                throw new InvalidOperationException($"Discount {discountType.Name} is applied already.");
            o.DiscountList.Add(new AppliedDiscount { Discount = new Discount { DiscountType = discountType }, Sum = sum });
        });

        public void ChangeSelectiveDiscount(IReadOnlyList<(Guid OrderItemId, decimal Sum)> sumByOrderItem, IOrderStub order, IDiscountType discountType)
        {
            var shares = sumByOrderItem.ToList();
            Change(order, o =>
            {
                var discount = o.DiscountList.FirstOrDefault(d => d.Discount.DiscountType.Id == discountType.Id)
                               ?? throw new InvalidOperationException($"Discount {discountType.Name} is not applied to order {o.Number}.");
                shares.ForEach(s => Item(o, s.OrderItemId));
                discount.ByItem = shares.ToDictionary(s => s.OrderItemId, s => s.Sum);
                discount.Sum = shares.Sum(s => s.Sum);
            });
        }

        public IPaymentItemStub AddPaymentItem(decimal sum, object additionalData, IPaymentType paymentType, IOrderStub order, bool? isPrepay) =>
            AddPaymentItem(sum, additionalData, paymentType, order);

        public IPaymentItemStub AddExternalPaymentItem(decimal sum, bool isProcessedExternally, IPaymentItemAdditionalData additionalData = null, bool? isPrepay = null,
            IPaymentType paymentType = null, IOrderStub orderStub = null)
        {
            if (sum < 0) throw new ArgumentOutOfRangeException(nameof(sum));
            if (paymentType == null) throw new ArgumentNullException(nameof(paymentType));
            if (orderStub == null) throw new ArgumentNullException(nameof(orderStub));
            var stub = new NewPaymentStub(Guid.NewGuid());
            Change(orderStub, o => o.PaymentList.Add(new PaymentItem
            {
                Id = stub.Id, Type = paymentType, Sum = sum, Status = PaymentStatus.New, IsExternal = true, IsProcessedExternally = isProcessedExternally, AdditionalData = additionalData
            }));
            return stub;
        }

        public void DeletePaymentItem(IPaymentItem payment, IOrderStub order) => Change(order, o =>
        {
            var stored = Payment(o, payment.Id);
            if (stored.Status == PaymentStatus.Processed)
                throw new PaymentActionFailedException($"Payment {stored.Type.Name} of order {o.Number} is processed; unprocess it first.");
            o.PaymentList.Remove(stored);
        });

        public void DeleteExternalPaymentItem(IPaymentItem payment, IOrderStub order) => Change(order, o =>
        {
            var stored = Payment(o, payment.Id);
            if (!stored.IsExternal)
                throw new PaymentActionFailedException($"Payment {stored.Type.Name} of order {o.Number} is not external.");
            o.PaymentList.Remove(stored);
        });

        private void Change(IOrderStub order, Action<Order> change)
        {
            var id = order.Id;
            Record(r => change(host.OrderForChange(id, r)));
        }

        private static OrderProductItem Item(Order order, Guid id) =>
            order.ItemList.OfType<OrderProductItem>().FirstOrDefault(i => i.Id == id && !i.Deleted)
            ?? throw new InvalidOperationException($"Order {order.Number} has no item {id}.");

        private static OrderProductItem NotPrinted(Order order, OrderProductItem item) =>
            item.PrintTime == null ? item : throw new InvalidOperationException($"Item {item.Product.Name} of order {order.Number} is printed.");

        private static OrderModifierItem Modifier(Order order, IOrderProductItemStub item, IOrderModifierItemStub modifier) =>
            Item(order, item.Id).ModifierList.FirstOrDefault(m => m.Id == modifier?.Id && !m.Deleted)
            ?? throw new InvalidOperationException($"Item {item.Id} of order {order.Number} has no modifier {modifier?.Id}.");

        private static OrderCombo Combo(Order order, Guid id) =>
            order.ComboList.OfType<OrderCombo>().FirstOrDefault(c => c.Id == id) ?? throw new InvalidOperationException($"Order {order.Number} has no combo {id}.");

        private static PaymentItem Payment(Order order, Guid id) =>
            order.PaymentList.FirstOrDefault(p => p.Id == id) ?? throw new PaymentActionFailedException($"Order {order.Number} has no payment {id}.");

        private static DeliveryOrder Delivery(Order order) =>
            order as DeliveryOrder ?? throw new InvalidOperationException($"Order {order.Number} is not a delivery.");

        private void AddModifier(Order order, OrderProductItem item, Guid id, IProduct modifier, int amount)
        {
            if (host.IsStopped(modifier, null))
                throw new InvalidOperationException($"Модификатор в стоп-листе: {modifier.Name}.");
            if (item.FixedGroupModifiers.SelectMany(g => g.Children).All(c => c.Product.Id != modifier.Id))
                throw new InvalidOperationException($"{modifier.Name} is not a modifier of {item.Product.Name}.");
            item.ModifierList.Add(new OrderModifierItem { Id = id, Product = modifier, Amount = amount * item.Amount, Price = host.GetPrice(modifier, null, order.PriceCategory, DateTime.Now) });
        }

        private sealed record NewDeliveryStub(Guid Id) : INewDeliveryOrderStub;

        private sealed record NewItemStub(Guid Id) : INewOrderProductItemStub;

        private sealed record ModifierStub(Guid Id) : IOrderModifierItemStub;

        private sealed record NewPaymentStub(Guid Id) : IPaymentItemStub;
    }
}
