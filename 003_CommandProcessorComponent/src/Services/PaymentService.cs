/*
 * Provides the payment steps for an order: finding a configured payment type, adding, deleting and
 * unprocessing payments, paying the order, and printing fiscal and non-fiscal receipts. Most
 * methods act through the scoped operation service or edit session the caller passes in.
 * Payment-type lookups go through the singleton operation service held by the instance and are
 * matched against names from settings. A typical pay sequence is
 * DeleteUnnecessaryPaymentsBeforePayOrder, which leaves one payment of the needed type for the
 * full sum, then TryPayOrder, which calls TryPrintNonFiscalReceipt when settings enable it. A
 * virtual cash sum lives in order external data under one key: AddVirtualPayment writes it,
 * GetVirtualCashSum reads it and DeleteVirtualCash removes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Entities.Exceptions;
using InterComponentContracts.Models;
using InterComponentServices;
using Newtonsoft.Json;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Print;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Extensions;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using PaymentTypes = Brarovo.Front.Api.TordeNo.Common.Enums.PaymentTypes;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.Services
{
	/// <summary>
	/// Class provides method for working with Payment.
	/// </summary>
	public class PaymentService
	{
		/// <summary>
		/// Logger.
		/// </summary>
		private readonly ILogger logger;

		/// <summary>
		/// CashierService.
		/// </summary>
		private readonly CashierService cashierService;

		/// <summary>
		/// Used only inside GetIikoPayment to read the payment types. Order work goes through the
		/// scoped service passed into each method.
		/// </summary>
		private readonly IOperationService singletonOperationService;

		/// <summary>
		/// Reused on every GetIikoPayment call through Restart, so it only ever holds the timing of
		/// the latest GetPaymentTypes call.
		/// </summary>
		private readonly Stopwatch sw = new Stopwatch();

		/// <summary>Settings.</summary>
		private readonly Settings settings;

		/// <summary>
		/// Reads the "ReceiptData" entry from an order's external data in TryPrintNonFiscalReceipt.
		/// </summary>
		private readonly OrderExternalDataClient orderExternalDataClient;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="singletonOperationService">Фабрика, создающая операции.</param>
		/// <param name="logger">Логгер.</param>
		/// <param name="cashierService">CashierService.</param>
		public PaymentService(IOperationService singletonOperationService,  ILogger logger, CashierService cashierService, OrderExternalDataClient orderExternalDataClient, Settings settings)
		{
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
			this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
			this.singletonOperationService = singletonOperationService ?? throw new ArgumentNullException(nameof(singletonOperationService));
			this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
			this.orderExternalDataClient = orderExternalDataClient ?? throw new ArgumentNullException(nameof(orderExternalDataClient));
		}

		/// <summary>
		/// Попытка снятия проведенного платежа.
		/// </summary>
		/// <param name="scopedOperationService">OperationService.</param>
		/// <param name="orderId">Идентификатор заказа.</param>
		/// <param name="cashierCredentials">Данные о кассире.</param>
		/// <param name="errorMsg">Сообщение об ошибке.</param>
		/// <returns>Имеются ли проведенные платежи.</returns>
		public bool TryUnprocessPayment(IOperationService scopedOperationService, OrderId orderId, ICredentials cashierCredentials, out string errorMsg)
		{
			// Stays false unless every processed payment is unprocessed without an exception. An
			// order with no processed payments still returns true.
			var isOk = false;
			errorMsg = string.Empty;

			try
			{
				var order = scopedOperationService.GetOrderById(orderId.Value);

				var paymentsForUnprocess = order.Payments
					.Where(p => p.Status == PaymentStatus.Processed)
					.ToList();
				if (paymentsForUnprocess.Any())
				{
					logger.Info("Order contains processed payments! Need to unprocess it.");
				}

				// Payments are unprocessed one at a time. If a later one throws, the earlier ones
				// stay unprocessed and the method returns false.
				foreach (var payment in paymentsForUnprocess)
				{
					logger.Debug("Try to unprocess payment: {@PaymentName} with id {@PaymentId}", payment.Type.Name, payment.Id);
					scopedOperationService.UnprocessPayment(order, payment, cashierCredentials, null);
					logger.Debug("Payment {@PaymentId} was unprocessed successfully.", payment.Id);
				}

				isOk = true;
			}
			catch (Exception ex)
			{
				logger.Error(ex);

				errorMsg = ex.Message;
				// For payment failures, the exception's Details replace the generic exception
				// message in errorMsg.
				if (ex is PaymentActionFailedException paymentException)
				{
					logger.Warn(paymentException.Details);
					errorMsg = paymentException.Details;
				}
			}

			return isOk;
		}

		/// <summary>
		/// Удаление всех новых платежей.
		/// </summary>
		/// <param name="editSession">Объект EditSession.</param>
		/// <param name="order">Заказ.</param>
		public void DeleteAllNewPaymentItems(IEditSession editSession, IOrder order)
		{
			// The query is copied with ToList before deleting, so the loop does not enumerate the
			// order's payment collection while the edit session changes it.
			var paymentsForDelete = order.Payments.Where(ax => ax.Status == PaymentStatus.New).ToList();
			foreach (var paymentItem in paymentsForDelete)
			{
				logger.Debug("Try to delete payment in editSession: {@PaymentName} with id: {@PaymentId}", paymentItem.Type.Name, paymentItem.Id);
				editSession.DeletePaymentItem(paymentItem, order);
			}
		}

		/// <summary>
		/// Удаление всех платежей обработанных во внешней системе.
		/// </summary>
		/// <param name="editSession">Объект EditSession.</param>
		/// <param name="order">Заказ.</param>
		public void DeleteAllExternalPaymentItems(IEditSession editSession, IOrder order)
		{
			// Only payments that are both external and already processed externally are removed.
			// If none exist, a warning is logged and the loop does nothing.
			var externalPayments = order.Payments.Where(ax => ax.IsExternal && ax.IsProcessedExternally).ToList();
			if (!externalPayments.Any())
			{
				logger.Warn("Could not found any external payments");
			}

			logger.Info("The order has {@PaymentsCount} external payments.", externalPayments.Count);
			foreach (var externalPayment in externalPayments)
			{
				editSession.DeleteExternalPaymentItem(externalPayment, order);
			}
		}

		/// <summary>
		/// Провести заказ.
		/// </summary>
		/// <param name="scopedOperationService">OperationService.</param>
		/// <param name="order">Заказ.</param>
		/// <param name="errorMsg">Сообщение об ошибке.</param>
		/// <param name="registeredCashierCredentials">Данные кассира</param>
		/// <param name="chequeAdditionalInfo">Доп информация для чека.</param>
		/// <returns>Результат оплаты.</returns>
		public PayOrderStatus TryPayOrder(IOperationService scopedOperationService, IOrder order, ICredentials registeredCashierCredentials, out string errorMsg, ChequeAdditionalInfo chequeAdditionalInfo = null)
		{
			errorMsg = string.Empty;
			try
			{
				logger.Debug("Try to pay order: {@OrderNumber}.", order.Number);
				// The order is paid with the registered cashier credentials passed in. The receipt
				// extra info is forwarded as is and may be null.
				scopedOperationService.PayOrder(order, true, registeredCashierCredentials, chequeAdditionalInfo);
				logger.Info("The order: {@OrderNumber} has been successfully paid.", order.Number);

				var payOrderStatus = PayOrderStatus.PaidSuccess;
				// The payment has already succeeded at this point. A failed non-fiscal print only
				// downgrades the status and never turns the result into Failed, because
				// TryPrintNonFiscalReceipt catches its own exceptions.
				if (settings.Common.NonFiscalChequePrintEnabled)
				{
					payOrderStatus = TryPrintNonFiscalReceipt(scopedOperationService, registeredCashierCredentials, order)
						? PayOrderStatus.PaidSuccess
						: PayOrderStatus.PaidSuccessButNotPrintedNonFiscalReceipt;
				}

				return payOrderStatus;
			}
			catch (Exception e)
			{
				logger.Error(e);

				// Entity-in-use and entity-modified exceptions are rethrown so the caller handles
				// these concurrent-edit cases. Every other failure becomes a Failed result with a
				// message.
				if (e is EntityAlreadyInUseException || e is EntityModifiedException)
					throw;
				if (e is PaymentActionFailedException paymentException)
				{
					var details = paymentException.Details;
					logger.Warn("PaymentException details: {@PaymentErrorDetails}", details);
					CalvaraMonitoringLogger.LogPaymentError(paymentException, order);
					// The details are wrapped in double quotes, e.g. details Card declined give
					// errorMsg "Card declined" with the quotes included.
					errorMsg = $"\"{details}\"";
				}
				else
				{
					errorMsg = InternalMessage.PaymentError;
				}	

				// The order is reloaded only to log the status it actually has after the failed
				// payment. The stale order object passed in may not show it.
				var refreshedOrder = scopedOperationService.GetOrderById(order.Id);
				logger.Info("Order: {@OrderNumber} has order status: {@OrderStatus}", refreshedOrder.Number, refreshedOrder.Status);
				return PayOrderStatus.Failed;
			}
		}

		/// <summary>
		/// Принудительный провест чек.
		/// </summary>
		/// <param name="scopedOperationService">OperationService.</param>
		/// <param name="orderId">Id заказа.</param>
		/// <param name="additionalData">Дополнительные данные для чека.</param>
		public void PrintFiscalReceipt(IOperationService scopedOperationService, OrderId orderId, string additionalData = null)
		{
			// The receipt is printed with the cashier registered in cashierService, not with
			// credentials from the caller.
			var cashierCredentials = cashierService.GetRegisteredCashierCredentials();
			var order = scopedOperationService.GetOrderById(orderId.Value);
			ChequeAdditionalInfo chequeAdditionalInfo = null;
			// Additional cheque info is built only for non-empty data. Otherwise null is passed to
			// the print call.
			if (!string.IsNullOrEmpty(additionalData))
			{
				chequeAdditionalInfo = ChequeHelper.SetChequeAdditionalInfo(additionalData);
			}
			scopedOperationService.PrintFiscalChequeBeforePaymentOrder(order, true, cashierCredentials, chequeAdditionalInfo);
		}

		/// <summary>
		/// Добавление платежа на закрытие заказа в EditSession.
		/// </summary>
		/// <param name="editSession">Edit session.</param>
		/// <param name="order">Заказ.</param>
		/// <param name="paymentType">Тип платежа добавляемый в заказ.</param>
		/// <param name="paymentSum">Сумма добавляемого платежа.</param>
		public void AddPayment(IEditSession editSession, IOrder order, PaymentTypes paymentType, decimal paymentSum)
		{
			// Checks run in this order: edit session, order, sum, then payment type. A sum of zero
			// is allowed; only negative sums are rejected.
			if (editSession == null)
			{
				throw new ArgumentNullException(nameof(editSession));
			}

			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			if (paymentSum < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(paymentSum));
			}

			// Rejects integer values cast to PaymentTypes that have no named member, before any
			// payment-type lookup is made.
			if (!Enum.IsDefined(typeof(PaymentTypes), paymentType))
			{
				throw new InvalidEnumArgumentException(nameof(paymentType), (int)paymentType, typeof(PaymentTypes));
			}

			// Throws a configuration exception if no matching payment type is set up, so nothing
			// is added to the edit session in that case.
			var paymentItem = GetIikoPayment(paymentType);

			logger.Debug("Try add payment in ES. Payment type: {@PaymentType}, sum: {@PaymentSum}", paymentItem.Name, paymentSum);
			editSession.AddPaymentItem(paymentSum, null, paymentItem, order);
		}

		/// <summary>
		/// Получить объект оплаты из iiko по enum типу полученному из конфигурации компоненты.
		/// </summary>
		/// <param name="paymentType">Тип оплаты.</param>
		/// <returns>Получить объект оплаты из iiko по enum типу полученному из конфигурации компоненты.</returns>
		private IPaymentType GetIikoPayment(PaymentTypes paymentType)
		{
			sw.Restart();
			var paymentTypes = singletonOperationService.GetPaymentTypes();
			sw.Stop();
			logger.Debug("The execution time of the method {@MethodName} was {@ElapsedMs} ms.", nameof(singletonOperationService.GetPaymentTypes), sw.ElapsedMilliseconds);

			IPaymentType item;
			string paymentTypeName;
			// Each supported type is matched by its configured name plus allowed kinds. Cash needs
			// kind Cash, Card accepts Card or External, and Sbp accepts only External. If several
			// types match, the first one returned wins.
			if (paymentType == PaymentTypes.Cash)
			{
				paymentTypeName = settings.PaymentTypes.CashPaymentTypeName;
				item = paymentTypes.FirstOrDefault(ax => ax.Kind == PaymentTypeKind.Cash && ax.Name == paymentTypeName);
			}
			else if (paymentType == PaymentTypes.Card)
			{
				paymentTypeName = settings.PaymentTypes.CardPaymentTypeName;
				item = paymentTypes.FirstOrDefault(ax => (ax.Kind == PaymentTypeKind.Card || ax.Kind == PaymentTypeKind.External) && ax.Name == paymentTypeName);
			}
			else if (paymentType == PaymentTypes.Sbp)
			{
				paymentTypeName = settings.PaymentTypes.SBPPaymentTypeName;
				item = paymentTypes.FirstOrDefault(ax => ax.Kind == PaymentTypeKind.External && ax.Name == paymentTypeName);
			}
			else
			{
				// Reached for a defined PaymentTypes value other than Cash, Card or Sbp.
				throw new CalvaraConfigurationException($"Unsupported payment type.");
			}

			// The lookup never returns null: a missing type throws and names the configured name
			// it searched for.
			if (item == null)
			{
				throw new CalvaraConfigurationException($"Could not found payment type with name: {paymentTypeName}. Check iikoOffice or configuration.");
			}
			return item;
		}

		/// <summary>
		/// Удалить ненужные платежи перед тем как оплатить заказ.
		/// </summary>
		/// <param name="scopedOperationService">OperationService.</param>
		/// <param name="needPaymentType">Необходимый платеж для оплаты.</param>
		/// <param name="order">Заказ.</param>
		public void DeleteUnnecessaryPaymentsBeforePayOrder(IOperationService scopedOperationService,
			PaymentTypes needPaymentType, IOrder order)
		{
			logger.TraceMethodStart(nameof(DeleteUnnecessaryPaymentsBeforePayOrder));
			var needPayment = GetIikoPayment(needPaymentType);

			// True only when a locally fiscalized payment of the needed type already covers the
			// full ResultSum. In that case the edit session stays empty and nothing is submitted.
			var isCheck = IsOrderContainedNeedFiscalPaymentToPay(order, needPayment);
			logger.Debug("Order contained need fiscal payment: {@IsContainedFiscalPayment}", isCheck);

			// The edit session is opened before any unprocess calls. It only collects the delete
			// and add steps below.
			var es = scopedOperationService.CreateEditSession();
			if (!isCheck)
			{
				//Отмена фискализованных неудаляемых платежей и их удаление.
				var processedPaymentsForDelete = order.Payments.Where(p => p.Status == PaymentStatus.Processed).ToList();
				if (processedPaymentsForDelete.Any())
				{
					foreach (var payment in processedPaymentsForDelete)
					{
						logger.Debug("Try to unprocess payment: {@PaymentId}", payment.Id);
						scopedOperationService.UnprocessPayment(order, payment,
							cashierService.GetRegisteredCashierCredentials());
					}

					// Unprocessing changes the order on the server side, so the order is reloaded.
					// The deletes and ResultSum below then work on that reloaded state, not the
					// object passed in.
					order = scopedOperationService.GetOrderById(order.Id);
				}

				DeleteAllNewPaymentItems(es, order);

				// Adds one payment of the needed type for the whole ResultSum. For example, a 750
				// order gets a single 750 payment after the new payments are deleted.
				AddPayment(es, order, needPaymentType, order.ResultSum);
			}
			logger.Trace("Try submit edit session changes.");
			// Submits only when something was queued. The already-fiscalized case queues nothing,
			// so no submit happens there.
			if (es.HasChanges)
			{
				scopedOperationService.SubmitChanges(es, cashierService.GetRegisteredCashierCredentials());
			}
			logger.TraceMethodEnd(nameof(DeleteUnnecessaryPaymentsBeforePayOrder));
		}

		/// <summary>
		/// Заказ содержит нужные платежи.
		/// </summary>
		/// <param name="order">Заказ.</param>
		/// <param name="requiredPaymentType">Необходимый платеж для оплаты.</param>
		/// <returns>Результат проверки.</returns>
		/// <exception cref="ArgumentNullException">Аргумент null.</exception>
		public bool IsOrderHasPaymentsForPay(PaymentTypes requiredPaymentType, IOrder order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			logger.Trace("Order {@OrderNumber} has payments: {@Payments}", order.Number, order.Payments);

			//Если заказ в данный момент не имеет платежей, то запрос возвращает false.
			if ((order.Payments == null) || (!order.Payments.Any()))
				return false;

			// GetIikoPayment throws rather than return null, so a missing configured type surfaces
			// as an exception here.
			var iikoPaymentType = GetIikoPayment(requiredPaymentType);

			if (iikoPaymentType == null)
				return false;

			// A payment counts only if its type matches, its status is New or Processed, and its
			// sum equals ResultSum. Type may be null, and then the payment does not match.
			var filteredPayments = order.Payments.Where(payment =>
					payment.Type?.Id == iikoPaymentType.Id
					&& (payment.Status == PaymentStatus.New || payment.Status == PaymentStatus.Processed)
					&& payment.Sum == order.ResultSum).ToList();

			// Exactly one match is required. For a 500 order, one 500 payment gives true, two 500
			// payments give false, and one 300 payment gives false.
			return filteredPayments.Count == 1;
		}

		/// <summary>
		/// Удалить подарочную карту из заказа.
		/// </summary>
		/// <param name="es">Edit session.</param>
		/// <param name="order">Заказ.</param>
		public void DeleteVirtualCash(IEditSession es, IOrder order)
		{
			logger.Debug("Try to delete virtual cash payment in edit session.");
			// Only the "VirtualCashSum" external data entry is deleted. No payment items are
			// touched.
			es.DeleteOrderExternalData("VirtualCashSum", order);
		}
		/// <summary>
		/// If no locally fiscalized payment of this type exists, the null-conditional yields null,
		/// which never equals ResultSum, so the result is false. Only the first matching payment's
		/// sum is compared.
		/// </summary>
		private bool IsOrderContainedNeedFiscalPaymentToPay(IOrder order, IPaymentType iikoPaymentType) =>
			order.Payments.FirstOrDefault(ax => ax.Type.Id == iikoPaymentType.Id && ax.IsFiscalizedLocally)
				?.Sum == order.ResultSum;

		/// <summary>
		/// Получить сумму гифт карты.
		/// </summary>
		/// <param name="order">Заказ.</param>
		/// <returns>Сумма гифт карты.</returns>
		public decimal GetVirtualCashSum(IOrder order)
		{
			// Reads the value written by AddVirtualPayment. A missing or blank value gives 0, and
			// a non-numeric value makes decimal.Parse throw.
			var value = order.TryGetOrderExternalDataByKey("VirtualCashSum");
			if (!string.IsNullOrWhiteSpace(value))
				return decimal.Parse(value);
			return 0;
		}

		/// <summary>
		/// Добавление виртуальной оплаты.
		/// </summary>
		/// <param name="editSession">Edit session.</param>
		/// <param name="order">Заказ.</param>
		/// <param name="sum">Сумма оплаты.</param>
		public void AddVirtualPayment(IEditSession editSession, IOrder order, decimal sum)
		{
			logger.Trace("Try to add virtual cash payment in edit session.");
			// The sum is stored with the "N" format, so it is rounded to the current culture's
			// number of decimal digits and gets group separators. GetVirtualCashSum parses it back
			// with the current culture.
			editSession.AddOrderExternalData("VirtualCashSum", new ExternalDataItem(sum.ToString("N"), true), order);
		}

		/// <summary>
		/// Попытка напечатать не фискальный чек.
		/// </summary>
		/// <param name="scopedOs">Операционный сервис.</param>
		/// <param name="cashierCredentials">Данные о кассире.</param>
		/// <param name="order">Заказ.</param>
		/// <returns>Напечатан ли чек.</returns>
		public bool TryPrintNonFiscalReceipt(IOperationService scopedOs, ICredentials cashierCredentials, IOrder order)
		{
			logger.TraceMethodStart(nameof(TryPrintNonFiscalReceipt));
			// Stays false when ReceiptData is missing, when Print mode finds no device, or when
			// any exception is caught.
			var isOk = false;
			try
			{
				var receiptData = orderExternalDataClient.Get(order, "ReceiptData");
				if (!string.IsNullOrWhiteSpace(receiptData))
				{
					logger.Debug("Was found ReceiptData: {@ReceiptInfoData}", receiptData);
					// ReceiptData is JSON that supplies the device id and the cheque task and
					// extensions used to build the markup.
					var receiptInfoData = JsonConvert.DeserializeObject<ReceiptData>(receiptData);
					//Получение информации о кассе
					var cashRegisterInfo = scopedOs.GetCashRegisterInfoById(receiptInfoData.DeviceId);
					//Получение разметки чека
					var chequeMarkup = scopedOs.GetReceiptMarkup(receiptInfoData.ChequeTask,
						receiptInfoData.ChequeExtensions, cashRegisterInfo);
					logger.Debug("Try print ChequeMarkup: {@ChequeMarkup}", chequeMarkup);

					// PrintReceiptCheque prints by device id, Print looks up the printing device and uses its
					// own result, and ThrowErrorOnPrint always throws to simulate a print failure.
					switch (settings.DevParams.NonFiscalChequePrintMode)
					{
						case NonFiscalChequePrintModes.PrintReceiptCheque:
							scopedOs.PrintReceiptCheque(receiptInfoData.DeviceId, chequeMarkup);
							isOk = true;
							break;
						case NonFiscalChequePrintModes.Print:
							var printDevices = scopedOs.GetPrintingDeviceInfos().Where(ax => ax.Id == receiptInfoData.DeviceId).ToList();
							// Several devices with the same id only log a warning. The first one
							// in the list is used.
							if (printDevices.Count > 1)
							{
								logger.Warn("Was find more than one printing device for receipt data!");
							}

							if (printDevices.Count > 0)
							{
								var printDevice = printDevices[0];
								logger.Debug("Try print non fiscal receipt on device: {0}, id: {1}", printDevice.FriendlyName, printDevice.Id);
								isOk = scopedOs.Print(printDevice, chequeMarkup);
							}
							break;
						case NonFiscalChequePrintModes.ThrowErrorOnPrint:
							throw new BusinessValidationException("Simulation exception.", false);
						default:
							throw new CalvaraConfigurationException("This is NonFiscalChequePrintMode not supported.");
					}

					logger.TraceArgument("NonFiscalReceiptPrintResult", isOk);
					// The print time is stored in round-trip "O" format on a freshly loaded order.
					// If this write throws after a successful print, the catch logs it and true is
					// still returned.
					if (isOk)
					{
						var newData = new ExternalDataItem(DateTime.Now.ToString("O"), false);
						scopedOs.AddOrderExternalData("NonFiscalReceiptPrintTime",
							newData, scopedOs.GetOrderById(order.Id), cashierCredentials);
					}
				}
				else
				{
					logger.Warn("Could not found ReceiptData in order: {@OrderNumber} by key: {@ReceiptDataKey}",
						order.Number, "ReceiptData");
				}
			}
			catch (Exception e)
			{
				logger.Error(e);
			}
			finally
			{
				logger.TraceMethodEnd(nameof(TryPrintNonFiscalReceipt));
			}
			return isOk;
		}

		/// <summary>
		/// Проверка, что заказ содержит единственный нефискализированный платеж нужного типа на полную сумму.
		/// </summary>
		/// <param name="orderPayments">Платежи заказа.</param>
		/// <param name="orderResultSum">Итоговая сумма заказа.</param>
		/// <param name="paymentType">Тип оплаты.</param>
		/// <returns>Результат проверки.</returns>
		public bool IsOrderContainNeedPaymentForPrint(IReadOnlyList<IPaymentItem> orderPayments, PaymentTypes paymentType, decimal orderResultSum)
		{
			// This check runs before GetIikoPayment, so an empty or multi-payment order returns
			// false without touching the payment-type configuration.
			if (orderPayments == null || orderPayments.Count == 0)
			{
				return false;
			}

			if (orderPayments.Count > 1)
			{
				logger.Warn("Order has {0} payments instead of the expected 1", orderPayments.Count);
				return false;
			}
			
			var needPayment = GetIikoPayment(paymentType);
			// The single payment must be of the needed type, not fiscalized locally, and exactly
			// equal to the order's result sum.
			return orderPayments[0].Type.Id == needPayment.Id &&
			       !orderPayments[0].IsFiscalizedLocally && orderPayments[0].Sum == orderResultSum;
		}
	}
}
