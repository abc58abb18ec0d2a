// Stand-in for the cash-register host itself: its terminal, point of sale and cafe sessions.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Host;

namespace Brarovo.Front.Api
{
    public sealed partial class InMemoryHost
    {
        private CafeSession cafeSession;
        private int lastCafeSessionNumber;

        /// <summary>
        /// The register's day (fiscal day), apart from the cafe session: the Z report alone closes it.
        /// </summary>
        private DateTime? registerDayOpenTime;

        public ITerminalsGroup GetHostTerminalsGroup() => Data.TerminalsGroup;

        public IReadOnlyList<IRestaurantSection> GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup) =>
            terminalsGroup.Id == Data.TerminalsGroup.Id ? Data.RestaurantSections : Array.Empty<IRestaurantSection>();

        public IReadOnlyList<IPointOfSale> GetHostTerminalPointsOfSale() =>
            new IPointOfSale[] { new PointOfSale { Id = Data.HostTerminal, CashRegister = Data.CashRegister } };

        public ICafeSession TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
        {
            lock (sync)
                return cafeSession != null && cafeSession.CashRegister.Id == cashRegister?.Id ? cafeSession : null;
        }

        public decimal GetHostTerminalCafeSessionCashSum(ICafeSession session)
        {
            lock (sync)
            {
                if (cafeSession == null || session?.Id != cafeSession.Id)
                    throw new CafeSessionException("Кассовая смена не открыта.");
                return orders.Values
                    .Where(o => o.Status == OrderStatus.Closed && o.CloseTime >= cafeSession.OpenTime)
                    .SelectMany(o => o.PaymentList)
                    .Where(p => p.Type.Kind == PaymentTypeKind.Cash && p.Status == PaymentStatus.Processed)
                    .Sum(p => p.Sum) - CashRefundedIn(cafeSession);
            }
        }

        public void OpenCafeSession(ICredentials credentials)
        {
            var user = UserOf(credentials);
            var register = Data.CashRegister ?? throw new ExternalOperationFailedException("The terminal has no cash register.");
            lock (sync)
            {
                if (cafeSession != null)
                    throw new CafeSessionException($"Кассовая смена {cafeSession.Number} уже открыта.");
                cafeSession = new CafeSession { Number = ++lastCafeSessionNumber, OpenTime = DateTime.Now, ResponsibleManager = user, CashRegister = register };
            }

            // The first cafe session opens the register's day when it is closed.
            if (registerDayOpenTime == null)
                OpenRegisterDay(user);
        }

        public void CloseCafeSession(ICredentials credentials)
        {
            UserOf(credentials);
            lock (sync)
            {
                if (cafeSession == null)
                    throw new CafeSessionException("Кассовая смена не открыта.");
                cafeSession = null;
            }
        }

        private void OpenRegisterDay(User user)
        {
            var register = Data.CashRegister ?? throw new ExternalOperationFailedException("The terminal has no cash register.");
            lock (sync)
            {
                if (registerDayOpenTime != null)
                    throw new CafeSessionException("День в фискальном регистраторе уже открыт.");
                ForEachProcessor(p => p.BeforeOpenSession(register, user, null));
                registerDayOpenTime = DateTime.Now;
            }

            ForEachProcessor(p => p.AfterOpenSession(register, new PostResult { Success = true }, null));
        }

        private void CloseRegisterDay(User user)
        {
            decimal cashSum;
            lock (sync)
            {
                if (registerDayOpenTime == null)
                    throw new CafeSessionException("День в фискальном регистраторе не открыт.");
                cashSum = cafeSession == null ? 0 : GetHostTerminalCafeSessionCashSum(cafeSession);
            }

            ForEachProcessor(p => p.BeforeZReport(Data.CashRegister, cashSum, user, null));
            lock (sync)
                registerDayOpenTime = null;
            ForEachProcessor(p => p.AfterZReport(Data.CashRegister, new PostResult { Success = true }, user, null));
        }
    }
}
