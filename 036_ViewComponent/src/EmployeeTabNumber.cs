/*
 * Drives a modal for entering an employee tab number on an on-screen keypad and for showing the
 * employee's name, role and order history. GetWindow must run first, because it creates the window
 * that ProcessInput and the history navigation later change. It also picks the button screen from
 * LoadedScreens according to what employee data is present. ProcessInput turns button ids into
 * digits, resets or order-history steps, and after every input rewrites the window's input text as
 * the fixed prefix followed by the digits typed so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using InterComponentContracts.Dto;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent
{
    public class EmployeeTabNumber
    {
        private readonly ILogger logger;
        private readonly string employeeNumberPrefix;

        /// <summary>
        /// Starts null, and string concatenation treats null as empty, so GetResult returns just
        /// the prefix before any digit is pressed.
        /// </summary>
        private string InputString { get; set; }
        private XElement LoadedScreens { get; set; }
        private EmployeeTabNumberWindow Modal { get; set; }

        public EmployeeTabNumber(XElement screens, ILogger logger, string employeeNumberPrefix)
        {
            this.logger = logger;
            LoadedScreens = screens;
            this.employeeNumberPrefix = employeeNumberPrefix;
        }

        public ModalWindow GetWindow(EmployeeTabNumberResult employeeTabNumberData, string message)
        {
            Modal = new EmployeeTabNumberWindow();

            // Three cases follow. Null data uses the load screen with both the OK and load buttons
            // blanked. Data without loaded history uses the load screen with both buttons shown.
            // Data with loaded history uses the plain screen.
            bool whithOkButton = employeeTabNumberData != null;
            bool useScreenWithLoadButton = employeeTabNumberData?.IsHistoryOfOrdersLoaded != true;
            bool hideLoadButton = employeeTabNumberData == null;
            Modal.Buttons = GetButtons(whithOkButton, useScreenWithLoadButton, hideLoadButton);
            Modal.TitleText = message;

            // Shows the prefix plus any digits already typed; when data is present it is replaced
            // by the employee's tab number below.
            Modal.InputText = GetResult();

            if (employeeTabNumberData != null)
            {
                Modal.InputText = employeeTabNumberData.TabNumber;
                Modal.Name = employeeTabNumberData.Username;
                Modal.Description = employeeTabNumberData.Role;

                if (employeeTabNumberData.IsHistoryOfOrdersLoaded &&
                    employeeTabNumberData.EmployeeOrders?.Length > 0)
                {
                    foreach (var order in employeeTabNumberData.EmployeeOrders)
                    {
                        // A null Payments list compares false here and is left alone; only an
                        // existing empty list gets a single zero-value payment, so each such order
                        // carries at least one payment entry.
                        if (order.Payments?.Count < 1)
                        {
                            order.Payments.Add(new PaymentDto { Value = 0 });
                        }
                    }

                    // internalNumberCount -1 shows full order numbers, matching the plain ToString
                    // used by NextOrder and PreviousOrder; zero prices are shown empty.
                    Modal.HistoryOrders = OrdersHistoryHelper.FillHistoryOrder(isHidden: true,
                                                    pastOrders: employeeTabNumberData.EmployeeOrders,
                                                    selectedOrder: 0,
                                                    internalNumberCount: -1,
                                                    emptyPriceIfZero: true);
                }
                else if (employeeTabNumberData.IsHistoryOfOrdersLoaded && employeeTabNumberData.EmployeeOrders?.Length < 1)
                {
                    // Reached when history is loaded and the array is empty; a null array makes
                    // the comparison false and falls through to the last branch.
                    Modal.HistoryOrders = MakeTextHistoryOrdersForEmployeeWindow("Заказы не найдены");
                }
                else
                {
                    Modal.HistoryOrders = MakeTextHistoryOrdersForEmployeeWindow("Здесь будет история заказов");
                }

                Modal.Pbo = employeeTabNumberData.IsCurrentPbo ?
                    "Работает в данном ПБО" :
                    "Работает в другом ПБО";
            }

            GridHelper.AddName("ИстЗакВперед");
            GridHelper.AddName("ИстЗакНазад");

            return Modal;
        }

        /// <summary>
        /// Wraps a message as a single pseudo-order with no payments whose items are an empty-named
        /// line followed by the message, so the history area shows text instead of orders.
        /// </summary>
        private HistoryOrders MakeTextHistoryOrdersForEmployeeWindow(string msg)
        {
            return new HistoryOrders
            {
                SelectedOrder = 0,
                OrderItems = new List<PastOrderDto> { new PastOrderDto
                {
                    Payments = new List<PaymentDto>(),
                    Items = new List<PastOrderItemDto>
                    {
                        new PastOrderItemDto
                        {
                            Name = String.Empty
                        },
                        new PastOrderItemDto
                        {
                            Name = msg
                        }
                    }
                } }.ToArray(),
                InfoCenter = string.Empty,
                InfoLeft = string.Empty,
                InfoRight = "",
                IsHiddenInUnderCheckArea = true,
                IsHiddenZeroPrice = true
            };
        }

        /// <summary>
        /// Hidden buttons become empty strings rather than being dropped, so the names list keeps
        /// the same length and order as the btn elements passed to CreateButtonsCollectionNames. A
        /// missing screen is logged and yields an empty list.
        /// </summary>
        private List<Button> GetButtons(bool whithOkButton, bool useScreenWithLoadButton, bool hideLoadButton)
        {
            var id = useScreenWithLoadButton ? ScreenSystemId.employeetabnumberload : ScreenSystemId.employeetabnumber;

            var buttonsCollection = LoadedScreens.Element(id.ToString());
            var result = new List<Button>();
            if (buttonsCollection == null)
            {
                logger.Error("Can't find screen {@Screen}", id);
                return result;
            }

            var outputStrs = new List<string>();
            var buttons = buttonsCollection.Elements("btn").ToArray();

            foreach (var t in buttons)
            {
                if (hideLoadButton && t.Value == "ЗагрИстЗакСотр")
                {
                    outputStrs.Add(string.Empty);
                    continue;
                }
                if (!whithOkButton && t.Value == "ОК")
                {
                    outputStrs.Add(String.Empty);
                    continue;
                }

                outputStrs.Add(t.Value);
            }

            result = GridHelper.CreateButtonsCollectionNames(buttons, outputStrs);

            return result;
        }

        public void ProcessInput(string input)
        {
            switch (input)
            {
                case "ПинОчист":
                case "Отмена":
                case "ОК":
                    // OK also discards the digits, so a GetResult call made afterwards returns
                    // only the prefix.
                    InputString = string.Empty;
                    break;
                case "ИстЗакВперед":
                    NextOrder();
                    break;
                case "ИстЗакНазад":
                    PreviousOrder();
                    break;
                default:
                    // Any id not handled above goes to ProcessDigits, which ignores ids that are
                    // not digit buttons.
                    ProcessDigits(input);
                    break;
            }

            // Needs the Modal from an earlier GetWindow call; the text is refreshed after every
            // input, including navigation.
            Modal.InputText = GetResult();
        }

        private void ProcessDigits(string input)
        {
            switch (input)
            {
                case "ПинНоль":
                    Append("0");
                    break;
                case "ПинОдин":
                    Append("1");
                    break;
                case "ПинДва":
                    Append("2");
                    break;
                case "ПинТри":
                    Append("3");
                    break;
                case "ПинЧетыре":
                    Append("4");
                    break;
                case "ПинПять":
                    Append("5");
                    break;
                case "ПинШесть":
                    Append("6");
                    break;
                case "ПинСемь":
                    Append("7");
                    break;
                case "ПинВосемь":
                    Append("8");
                    break;
                case "ПинДевять":
                    Append("9");
                    break;
            }
        }

        private void Append(string s)
        {
            InputString += s;
        }

        /// <summary>
        /// Steps back one order, stopping at index 0, and shows the newly selected order's number
        /// in InfoRight.
        /// </summary>
        private void PreviousOrder()
        {
            if (Modal.HistoryOrders.SelectedOrder > 0)
            {
                Modal.HistoryOrders.SelectedOrder--;
                Modal.HistoryOrders.InfoRight =
                    Modal.HistoryOrders.OrderItems[Modal.HistoryOrders.SelectedOrder].Number.ToString();
            }
        }

        /// <summary>
        /// Steps forward, stopping at the last index: with three orders and SelectedOrder 2 nothing
        /// changes, while from 1 it moves to 2.
        /// </summary>
        private void NextOrder()
        {
            if (Modal.HistoryOrders.SelectedOrder < Modal.HistoryOrders.OrderItems.Length - 1)
            {
                Modal.HistoryOrders.SelectedOrder++;
                Modal.HistoryOrders.InfoRight =
                    Modal.HistoryOrders.OrderItems[Modal.HistoryOrders.SelectedOrder].Number.ToString();
            }
        }

        public string GetResult()
        {
            return employeeNumberPrefix + InputString;
        }
    }
}
