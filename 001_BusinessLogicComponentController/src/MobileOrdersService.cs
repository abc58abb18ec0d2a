/*
 * Drives the mobile-order screen and turns its actions into commands for the model, built up as a
 * string in controller.Function, after which controller.ComponentState is set so the controller
 * runs them. ProcessMobileOrdersResult loads a new list into MobileScreenData and may auto-select
 * a searched order. SelectOrder and paging move the selection, MobileOrderToReceiptLines builds
 * the receipt preview for it, and CallSelectedMobileOrder restores that order for payment.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Entities.Enums;
using InterComponentContracts.Dto.Order;
using InterComponentContracts.Models;

namespace BusinessLogicComponent.Controller
{
	public class MobileOrdersService
	{
		private readonly BusinessLogicControllerComponent controller;

		public MobileScreenData MobileScreenData { get; private set; } = new MobileScreenData();
		/// <summary>
		/// External number to look for in the next orders result; empty means no pending search.
		/// </summary>
		private string searchMobileOrder = string.Empty;

		public MobileOrdersService(BusinessLogicControllerComponent controller) => this.controller = controller;

		public void PayMobileOrder(OrderNew orderNew)
		{
			// Assigning rather than appending starts a new command string with the print command,
			// and Print also reports printTime.
			controller.Function = orderNew.Print(out var printTime);
			// Payment-terminal orders whose auto status is not already External get timestamps and
			// the terminal flag recorded first; otherwise only the final state and payment are
			// added.
			if (orderNew.DriveThruLogic.IsPaymentTerminal() && orderNew.InternalOrder.AutoOrderStatus != AutoOrderStatusTypes.External)
			{
				controller.Function += orderNew.InternalOrder.SetOrderExternalData("TotalTimeStamp", DateTime.Now.ToString("O"), true);
				controller.Function += orderNew.InternalOrder.SetOrderExternalData("ORDER_TOTAL_SCREEN", true.ToString(), false);
				controller.Function += orderNew.InternalOrder.SetOrderExternalData("IsPaymentTerminal", true.ToString(), true);
				controller.Function += orderNew.InternalOrder.SetOrderExternalData("OpenForPaymentTime", DateTime.Now.ToString("O"), true);
				if (printTime > 0)
					controller.Function += orderNew.InternalOrder.SetFinalState(printTime);
				controller.Function += orderNew.PayExternalOrder();
			}
			else
			{
				if (printTime > 0)
					controller.Function += orderNew.InternalOrder.SetFinalState(printTime);
				controller.Function += orderNew.PayExternalOrder();
			}
			controller.ComponentState = ControllerStates.CallModel;
		}

		public void SaveMobileOrder(OrderNew orderNew)
		{
			// Like the payment path but marks the order Saved, with IsPaymentTerminal false and a
			// save time, and adds no payment command.
			controller.Function = orderNew.Print(out int printTime);
			controller.Function += orderNew.InternalOrder.SetOrderExternalData("TotalTimeStamp", DateTime.Now.ToString("O"), true);
			controller.Function += orderNew.InternalOrder.SetOrderExternalData("ORDER_TOTAL_SCREEN", true.ToString(), false);
			controller.Function += orderNew.InternalOrder.SetOrderExternalData("IsPaymentTerminal", false.ToString(), true);
			controller.Function += orderNew.InternalOrder.SetOrderExternalData("OpenForPaymentTime", DateTime.Now.ToString("O"), true);
			controller.Function += orderNew.InternalOrder.SetOrderExternalData("AUTO_ORDER_STATUS", "Saved", true);
			controller.Function += orderNew.InternalOrder.SetOrderExternalData("SaveTime", DateTime.Now.ToString("O"), true);
			if (printTime > 0)
				controller.Function += orderNew.InternalOrder.SetFinalState(printTime);
			controller.ComponentState = ControllerStates.CallModel;
		}

		public void SelectOrder(int index)
		{
			// index is relative to the current page; with Offset 20 and index 3 the absolute
			// selection is 23.
			MobileScreenData.Selected = MobileScreenData.Offset + index;
			MobileOrderToReceiptLines();
		}

		public void CallSelectedMobileOrder(OrderNew orderNew)
		{
			controller.ShowPreviousScreen(false);
			controller.ShowRestoredOrder(MobileScreenData.Orders[MobileScreenData.Selected]);
			// These commands are appended to whatever Function already holds once the order is
			// restored.
			controller.Function += orderNew.SubTotal(controller.ControllerUserAction, controller.AutoCombos);
			controller.Function += orderNew.InternalOrder.AddMobileOrderCallLock(controller.CashTerminalData.CashNumber, controller.CashTerminalData.IsConfigWithCashRegister);
			controller.WorkingTimestampService.MarkPaymentBeginningTime();
			// A non-empty command string runs only after the view has been updated.
			controller.ComponentState = (!string.IsNullOrEmpty(controller.Function) ? ControllerStates.CallModelAfterViewUpdate : ControllerStates.CallModel);
		}

		public void MobileOrderToReceiptLines()
		{
			if (MobileScreenData.Selected >= 0)
			{
				string displayName = string.Empty;
				OrderDto order = MobileScreenData.Orders[MobileScreenData.Selected];
				// A separate OrderNew is built just for the preview, loaded as a finished courier
				// delivery order.
				OrderNew orderNew = new OrderNew(controller);
				InternalOrder io = orderNew.InternalOrder;
				io.Guid = order.Id.ToString();
				orderNew.InternalOrder.OrderNum = order.OrderNumber;
				orderNew.OrderType = OrderTypes.DeliveryCourier;
				orderNew.State = OrderState.Finished;
				orderNew.Load(controller.ProductsAndCombos, order, true, false, ref displayName, ref controller.AdditionalScreen, out _, out _);
				StopListChecks sCheck = new StopListChecks(controller.StopListService.StoppedButAvailableProducts);
				bool canRemoveAll = sCheck.CheckOrder(orderNew, out var stoppedButAvailableProductIds);
				// An empty list is passed on as null.
				if (stoppedButAvailableProductIds.Count == 0)
					stoppedButAvailableProductIds = null;
				// The cancel button appears only when the stop-list check says not everything can
				// be removed, and the receipt source differs accordingly.
				MobileScreenData.ShowCancelButton = !canRemoveAll;
				orderNew.UpdateReceiptLines(orderNew.State == OrderState.Sales, false, stoppedButAvailableProductIds, ref orderNew.ComboSelected, ref orderNew.Selected);
				MobileScreenData.Receipt = canRemoveAll ? orderNew.GetReceiptLines() : orderNew.ReceiptLines;
			}
		}

		public void ProcessMobileOrdersResult(OrderDto[] orders)
		{
			controller.WorkingTimestampService.ResetAll();
			// A new result replaces the whole screen state, clearing selection and paging.
			MobileScreenData = new MobileScreenData
			{
				Orders = orders,
				Selected = -1
			};
			if (string.IsNullOrEmpty(searchMobileOrder) == false && orders.Length > 0)
			{
				int i;
				for (i = 0; i < MobileScreenData.Orders.Length; i++)
				{
					if (MobileScreenData.Orders[i].ExternalNumber == searchMobileOrder)
						break;
				}

				if (i < MobileScreenData.Orders.Length)
				{
					MobileScreenData.Selected = i;
					// Rounds down to the start of the page; with 10 items per page, index 23 gives
					// offset 20.
					MobileScreenData.Offset = (MobileScreenData.Selected / MobileScreenData.ItemsOnPage) * MobileScreenData.ItemsOnPage;
					MobileOrderToReceiptLines();
					controller.ShowPreviousScreen(false);
				}
				else
				{
					controller.ShowError(string.Format(InternalMessage.ResultNotFound, searchMobileOrder), true);
				}

				// The search is used once, hit or miss; an empty result leaves it pending.
				searchMobileOrder = string.Empty;
			}
		}

		public void PreviousPage() => MobileScreenData.PreviousPage();

		public void NextPage() => MobileScreenData.NextPage();

		public OrderDto GetSelectedMobileOrder() => MobileScreenData.Orders[MobileScreenData.Selected];

		public void SetSearch(string searchMobileOrder)
		{
			// Blank input is ignored, keeping any earlier pending search.
			if (!string.IsNullOrWhiteSpace(searchMobileOrder))
				this.searchMobileOrder = searchMobileOrder;
		}
	}
}
