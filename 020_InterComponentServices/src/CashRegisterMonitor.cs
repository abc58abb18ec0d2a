/*
 * Publishes cash-register session state changes and attaches receipt data to orders by handling
 * the front API's cash-register and cheque callbacks. AfterOpenSession and AfterZReport push an
 * Opened or Closed state into a subject, which subscribers read through
 * OnCashRegisterStatusChanged, and they do so only when the device call succeeded. Before a cheque
 * or correction is printed, GtinHandler fills in sale data and the updated sales are returned in
 * the result. After a successful non-refund print, with non-fiscal cheque printing enabled in
 * settings, the cheque is serialized to JSON and stored on its order. That save is submitted under
 * the registered cashier's credentials. Exceptions in the cheque callbacks are logged and not
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Xml.Linq;
using InterComponentContracts.Models;
using Entities.Models;
using Newtonsoft.Json;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Common.Enums;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.UI;

namespace InterComponentServices
{
    public class CashRegisterMonitor : IChequeTaskProcessor
    {
        #region fields

        /// <summary>
        /// A plain subject with no replay, so subscribers only see states raised after they
        /// subscribe, and nothing is emitted until the first successful session open or Z report.
        /// </summary>
        private readonly Subject<CashRegisterSessionState> stateSubject;

        /// <summary>
        /// Writes the serialized receipt onto the order's external data inside the edit session
        /// that SaveChequeTask creates.
        /// </summary>
        private readonly OrderExternalDataClient orderExternalDataClient;
        
        private readonly ILogger logger;

        /// <summary>
        /// Supplies the credentials that SaveChequeTask passes to SubmitChanges.
        /// </summary>
        private readonly CashierService cashierService;

        private readonly Settings settings;

        private readonly SharedOperationService sharedOperationService;

        private readonly GtinHandler gtinHandler;

        #endregion

        #region constructors

        public CashRegisterMonitor(OrderExternalDataClient orderExternalDataClient, ILogger logger, CashierService cashierService, Settings settings, SharedOperationService sharedOperationService, GtinHandler gtinHandler)
        {
            this.orderExternalDataClient = orderExternalDataClient ?? throw new ArgumentNullException(nameof(orderExternalDataClient));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.cashierService = cashierService;
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.sharedOperationService = sharedOperationService ?? throw new ArgumentNullException(nameof(sharedOperationService));
            this.gtinHandler = gtinHandler ?? throw new ArgumentNullException(nameof(gtinHandler));

            stateSubject = new Subject<CashRegisterSessionState>();
        }

        #endregion

        /// <summary>
        /// Exposes the subject only as an observable, so consumers can listen but cannot push
        /// states into it.
        /// </summary>
        public IObservable<CashRegisterSessionState> OnCashRegisterStatusChanged => stateSubject.AsObservable();

        #region Implementation of IChequeTaskProcessor

        public void AfterZReport(ICashRegisterInfo device, PostResult result, IUser authUser, IViewManager viewManager)
        {
            logger.TraceMethodStart();

            logger.TraceArgument("PostResult", result, nameof(AfterZReport));

            // A failed Z report leaves the last published state unchanged, so listeners still see
            // the session as open.
            if (result.Success)
                stateSubject.OnNext(new CashRegisterSessionState((int)CashRegisterSessionStatus.Closed));

            logger.TraceMethodEnd();
        }

        public void BeforeZReport(ICashRegisterInfo device, decimal cashRest, IUser authUser, IViewManager viewManager) { }

        public void BeforeXReport(ICashRegisterInfo device, IUser authUser, IViewManager viewManager) { }

        public void BeforeOpenSession(ICashRegisterInfo device, IUser authUser, IViewManager viewManager) { }

        public void AfterOpenSession(ICashRegisterInfo device, PostResult result, IViewManager viewManager)
        {
            logger.TraceMethodStart();

            logger.TraceArgument("PostResult", result, nameof(AfterOpenSession));

            // A failed open publishes nothing, so listeners keep whatever state they last saw.
            if (result.Success)
                stateSubject.OnNext(new CashRegisterSessionState((int)CashRegisterSessionStatus.Opened));

            logger.TraceMethodEnd();
        }

        #region unused

        public void BeforePayIn(ICashRegisterInfo device, decimal sumToPayIn, bool isCloseSession, IUser cashier, IViewManager viewManager) { }

        public void BeforePayOut(ICashRegisterInfo device, decimal availableSum, ref decimal sumToPayOut, bool isCloseSession, IUser cashier,
            IViewManager viewManager)
        { }

        public void AfterPayIn(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager) { }

        public void AfterPayOut(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager) { }

        public void AfterXReport(ICashRegisterInfo device, PostResult result, IViewManager viewManager) { }

        #endregion

        /// <summary>
        /// Only non-refund corrections that printed are saved, and only when the alternate operation
        /// service exists, because this callback receives no operation service.
        /// </summary>
        public void AfterDoFfd11CorrectionOnPaymentOrderAction(Ffd11CorrectionTask correctionTask, PostResult result, ICashRegisterInfo device, IViewManager viewManager)
        {
            try
            {
                if (correctionTask.IsRefund == false                        
                    && result.Success
                    && settings.Common.NonFiscalChequePrintEnabled
                    && sharedOperationService.BadOperationService != null)
                {
                    logger.Trace("Ffd11CorrectionTask: {@Ffd11CorrectionTask}", correctionTask);

                    // The alternate service is passed on, so the order lookup, the edit session
                    // and the submit all go through it instead of a caller-supplied service.
                    SaveChequeTask(correctionTask, device, sharedOperationService.BadOperationService);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Unlike the correction callback, this one receives its operation service from the caller,
        /// so no alternate-service check is needed before saving.
        /// </summary>
        public void AfterDoChequeAction(ChequeTask chequeTask, PostResult result, ICashRegisterInfo device, IOperationService operationService, IViewManager viewManager)
        {
            try
            {
                if (chequeTask.IsRefund == false
                    && result.Success
                    && settings.Common.NonFiscalChequePrintEnabled)
                {
                    logger.Trace("ChequeTask: {@ChequeTask}", chequeTask);

                    SaveChequeTask(chequeTask, device, operationService);
                }                    
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }               
        }

        /// <summary>
        /// If FillGtinData throws, the exception is logged and an empty result is returned with
        /// Sales left unset. Sales is assigned only after filling succeeds.
        /// </summary>
        public BeforeDoChequeActionResult BeforeDoChequeAction(ChequeTask chequeTask, ICashRegisterInfo device, CashRegisterChequeExtensions chequeExtensions, IViewManager viewManager)
        {
            var result = new BeforeDoChequeActionResult();

            try
            {
                gtinHandler.FillGtinData(chequeTask);
                result.Sales = chequeTask.Sales;
            }
            catch (Exception ex)
            {                
                logger.Error(ex);
            }                           

            return result;
        }

        public BeforeDoChequeActionResult BeforeDoFfd11CorrectionOnPaymentOrderAction(Ffd11CorrectionTask correctionTask, ICashRegisterInfo device, IViewManager viewManager)
        {
            var result = new BeforeDoChequeActionResult();

            try
            {
                gtinHandler.FillGtinData(correctionTask);
                // Sales is read back from the correction task itself, so whatever FillGtinData
                // changed on it is handed back through the result.
                result.Sales = correctionTask.Sales;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }

            return result;            
        }

        public bool IsPrimary => false;

        #endregion

        /// <summary>
        /// Wraps the cheque in ReceiptData with empty extension lists and the device id, serializes
        /// it with Json.NET, and stores it on the order under the key "ReceiptData". It then adds a
        /// creation timestamp under a second key in the same edit session, so both values are
        /// submitted together.
        /// </summary>
        private void SaveChequeTask(ChequeTask chequeTask, ICashRegisterInfo device, IOperationService operationService)
        {
            var chequeExtensions = new CashRegisterChequeExtensions(new List<XElement>(), new List<XElement>(), null, null);
            var receiptData = new ReceiptData(chequeTask, chequeExtensions, device.Id);

            var session = operationService.CreateEditSession();
            var order = operationService.GetOrderById(chequeTask.OrderId);

            orderExternalDataClient.Update(order, JsonConvert.SerializeObject(receiptData), nameof(ReceiptData),
                session);

            // Format "O" writes the local time in round-trip ISO 8601 form with its offset, so the
            // value can be parsed back exactly.
            session.AddOrderExternalData("ReceiptDataCreateTimeKey", new ExternalDataItem(DateTime.Now.ToString("O")), order);

            // Changes are submitted only if the session recorded any.
            // GetRegisteredCashierCredentials throws BusinessValidationException when no cashier
            // is registered, and that exception ends up in the calling callback's catch block,
            // where it is logged.
            if (session.HasChanges)
            {
                operationService.SubmitChanges(session, cashierService.GetRegisteredCashierCredentials());
                logger.Trace(@"ReceiptData successfully saved.");
            }
        }
    }
}
