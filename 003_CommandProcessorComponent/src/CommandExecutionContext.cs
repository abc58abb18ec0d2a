/*
 * Holds the shared state for running one list of command strings against an order: the scoped
 * operation service, the applied discount context, lists of created products and removed combos
 * and items, and the order's edit session. Instances come only from Create, which requires a
 * non-empty command list. SetOrderData records the order id and number and then opens the global
 * edit session through the scoped service, after which SessionOpened is true.
 */
using System;
using System.Collections.Generic;
using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Dto.Order;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent
{
    public class CommandExecutionContext
    {
        public readonly IOperationService ScopedOperationService;

        public AppliedDiscountsContext AppliedDiscountsContext;

        public IEditSession GlobalEditSession;

        public readonly List<OrderItemData> CreatedProductsList = new List<OrderItemData>();
        public readonly List<OrderComboDto> RemovedComboList = new List<OrderComboDto>();
        public readonly List<ItemDto> RemovedItemsList = new List<ItemDto>();
        
        private CommandExecutionContext(IOperationService scopedOperationService, List<string> commands)
        {
            Commands = commands ?? throw new ArgumentNullException(nameof(commands));
            // An empty list is rejected as well as null, so every context has at least one
            // command.
            if(commands.Count == 0)
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(commands));
            ScopedOperationService = scopedOperationService ?? throw new ArgumentNullException(nameof(scopedOperationService));
        }

        public List<string> Commands { get; }

        public OrderId OrderId { get; private set; }
        public int? OrderNumber { get; private set; }

        public bool SessionOpened => GlobalEditSession != null;

        public static CommandExecutionContext Create(IOperationService scopedOperationService, List<string> commands) =>
            new CommandExecutionContext(scopedOperationService, commands);

        public void SetOrderData(OrderId orderId, int orderNumber)
        {
            // Rejects a second call, or a call after an edit session was already assigned to the
            // public field, so order data is set only once per context.
            if(OrderId != null)
                throw new InvalidOperationException("OrderId already set");
            if (OrderNumber != null)
                throw new InvalidOperationException("OrderNumber already set");
            if (GlobalEditSession != null)
                throw new InvalidOperationException("GlobalEditSession already set");
            if (orderNumber < 0)
                throw new ArgumentOutOfRangeException(nameof(orderNumber));

            OrderId = orderId ?? throw new ArgumentNullException(nameof(orderId));
            OrderNumber = orderNumber;

            GlobalEditSession = ScopedOperationService.CreateEditSession();
        }
    }
}
