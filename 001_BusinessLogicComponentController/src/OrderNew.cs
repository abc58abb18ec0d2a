/*
 * Keeps the working state of one sales order and turns cashier actions into newline-separated
 * command strings such as "CreateEditSession … StopEditSession", "AddTender" or
 * "PrintFiscalReceipt". The methods return these strings instead of running them. OrderNew wraps
 * an InternalOrder that owns the items, combos and promos. Most editing methods copy
 * Selected/ComboSelected into NewSelected/NewComboSelected, call InternalOrder, and get a command
 * and an updated pending selection back through ref or out. The arrays PromoPositions,
 * ComboPositions and ItemPositions map receipt rows to order indices for selection, deletion and
 * row lookup. State goes New→Sales through SetSalesStateNew, Sales→PrepareSubTotal→SubTotal and
 * back through PrepareSalesState, and ends at Finished. Load rebuilds InternalOrder from an
 * OrderDto with a matching Guid and may then delete the order, continue combo assembly or process
 * QR promo codes held in QrCodes.
 */
using BusinessLogicComponent.Controller.ReceiptLinesService;
using Entities;
using Entities.DirtyModels;
using Entities.Enums;
using InterComponentContracts;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Dto.Order;
using InterComponentContracts.Dto.Promo.InternalDto;
using InterComponentContracts.Models;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Services;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace BusinessLogicComponent.Controller
{
    public class OrderNew
    {
        /// <summary>
        /// Takes catalog data, settings, the logger and services from the controller and builds an
        /// empty InternalOrder in state New. It then builds the receipt-line and loyalty helpers.
        /// The two receipt-line services receive this instance itself, so they are built last,
        /// after every other field has been given a value.
        /// </summary>
        public OrderNew(BusinessLogicControllerComponent controller)
        {
            productsAndCombos = controller.ProductsAndCombos;
            log = controller.Log;
            loadedCodes = controller.LoadedCodes;
            settings = controller.Settings;
            DriveThruScreen = controller.DriveThruScreen;
            comboSteps = controller.ComboSteps;

            // New is one of the two states from which SetSalesStateNew will start an order. The
            // other is Finished.
            State = OrderState.New;
            ReceiptLines = string.Empty;
            // The QR list is created before InternalOrder because the list is passed to the
            // InternalOrder constructor.
            QrCodes = new List<QrInfo>();
            InternalOrder = new InternalOrder(productsAndCombos, log, loadedCodes, settings, QrCodes, controller.IsRefundByProductMode,
                controller.IsDeliveryMode, controller.IsWriteOffMode);
            // The locator starts empty. DeleteLocatorCommand and DeleteOrder only emit a
            // DeleteLocator command when LocatorNum is non-empty.
            InternalOrder.LocatorNum = string.Empty;

            // Combo-assembly state starts idle. Load only calls MakeCreatedCombo while
            // IsMakeComboOnProcess is true and MakeComboStep is 0.
            IsMakeComboOnProcess = false;
            MakeComboStep = 0;
            chooseItems = new List<string>();
            choosePositions = new List<int>();
            choosePositionsForbiddens = new List<string[]>();

            // Both setters call InternalOrder.UpdateExecStopEditSessionAsManager with both flags,
            // so they need InternalOrder to exist already. SetIsWriteOff runs first while
            // IsStornoProducts still has its default of false. SetIsStornoProduct(false) then
            // sends both final values again.
            SetIsWriteOff(controller.IsWriteOffMode);
            WriteOffReason = controller.WriteOffPaymentTypeSelected;
            IsEmployeeFood = false;
            SetIsStornoProduct(false);
            SkipCar = false;
            Deleted = false;
            // The position arrays start empty. Until they hold entries, selection, row lookup and
            // DeleteAllItems have no rows to walk.
            ItemPositions = [];
            ComboPositions = [];
            PromoPositions = [];
            // Pending selections also start at -1. Print copies them into Selected and
            // ComboSelected, so an unset pending value clears the selection.
            Selected = -1;
            ComboSelected = -1;
            NewSelected = -1;
            NewComboSelected = -1;
            IsOutsourceDiscountMode = false;
            FinishedOutsourceDiscount = false;
            FinishedDeliveryOrder = false;
            // InternalOrder keeps its own copy of the outsource-discount flag. NewOrder repeats
            // this assignment after it creates a new InternalOrder.
            InternalOrder.IsOutsourceDiscountMode = IsOutsourceDiscountMode;

            // One helper per till kind, each built from the same cash type.
            // IsTillTypeWithPaymentTerminal and Load OR their IsPaymentTerminal results.
            // DriveThruLogic.IsActive also picks the default order type in NewOrder and blocks
            // order-type changes in ChangeOrderTypeCommand.
            DriveThruLogic = new DriveThruLogic(controller.CashTerminalData.CashType);
            CounterLogic = new CounterLogic(controller.CashTerminalData.CashType);
            WalkUpWindowLogic = new WalkUpWindowLogic(controller.CashTerminalData.CashType);
            CafeLogic = new CafeLogic(controller.CashTerminalData.CashType);
            ColdKiosk = new ColdKiosk(controller.CashTerminalData.CashType);

            // Assigning through the property setter also gives DeliveryInfo its first instance.
            // Without it DeliveryInfo would stay null.
            IsDeliveryOrder = isDeliveryOrder; // Reset too
            SavedOrder = null;
            SavedOrderString = string.Empty;
            FiscalizationType = FiscalizationType.None;
            PaymentExist = false;
            // deleting guards Load against building a second DeleteOrder command while a deletion
            // is still pending.
            deleting = false;

            workingTimestampService = controller.WorkingTimestampService;
            // The total service reads this order later in GetReceiptLines. The core service is
            // what UpdateReceiptLines calls to produce the RTF text.
            receiptLinesTotalService = new ReceiptLinesTotalService(this, settings);
            receiptLinesCoreService = new ReceiptLinesCoreService(controller, this, settings, controller.StopListService, log);
            loyaltyPointsService = new LoyaltyPointsService(settings, log);
        }

        public OrderState State { get; set; }
        public OrderTypes OrderType { get; set; }
        public string WriteOffReason { get; set; }

        /// <summary>
        /// The three loyalty values and the description are written only by Load, from
        /// orderDto.LoyaltyData, and by NewOrder, which clears them. GetTenderWindowTitle hands
        /// them to loyaltyPointsService.
        /// </summary>
        private int? LoyaltyPointsBalance { get; set; }

        private bool? CanBurnLoyaltyPoints { get; set; }

        private int? LoyaltyPointsUsed { get; set; }

        private string LoyaltyPointsDescription { get; set; }

        /// <summary>
        /// Load derives this from the balance, burn permission and used points through
        /// loyaltyPointsService. NewOrder resets it to WriteOffNotAvailable.
        /// </summary>
        public LoyaltyPointsStatus LoyaltyPointsStatus { get; set; }

        /// <summary>
        /// When true, GetSauceOrModificatorsForItem does not build the modifier screen, and
        /// GetSauceOrModificatorsForCombo does not force the "БезМодификатор" screen.
        /// </summary>
        public bool IsModificatorScreenClosed { get; set; }

        /// <summary>
        /// Copied into InternalOrder whenever a new InternalOrder is built. SetFinishedState clears
        /// it and sets FinishedOutsourceDiscount, so the finished order's mode can still be read
        /// after the reset.
        /// </summary>
        public bool IsOutsourceDiscountMode { get; set; }

        public bool FinishedOutsourceDiscount { get; set; }

        /// <summary>
        /// Set by SetFinishedState when a delivery order ends. Cleared by NewOrder.
        /// </summary>
        public bool FinishedDeliveryOrder { get; set; }

        /// <summary>
        /// Every assignment, even with the same value, replaces DeliveryInfo with a new empty
        /// instance. Any delivery details entered so far are therefore lost unless copied first, as
        /// SetFinishedState does into FinishedDeliveryInfo.
        /// </summary>
        public bool IsDeliveryOrder
        {
            get { return isDeliveryOrder; }
            set { isDeliveryOrder = value; DeliveryInfo = new DeliveryInfo(); }
        }

        /// <summary>
        /// Holds the DeliveryInfo of the last order finished while IsDeliveryOrder was true. It is
        /// copied just before the flag reset replaces DeliveryInfo.
        /// </summary>
        public DeliveryInfo FinishedDeliveryInfo { get; set; }

        public DeliveryInfo DeliveryInfo { get; set; }

        private readonly ProductsAndCombos productsAndCombos;
        private readonly ILogger log;
        /// <summary>
        /// Public and replaced as a whole by NewOrder and by Load. Any reference taken before one
        /// of those calls keeps pointing at the old object.
        /// </summary>
        public InternalOrder InternalOrder;
        /// <summary>
        /// IsSubtotalAllowed reads Sauces, Need and StopListItems. A subtotal is allowed only when
        /// Need is empty and both counters are zero.
        /// </summary>
        public int Sauces; // сколько приправ нужно выбрать в заказе
        public Dictionary<string, int> Need; // з1ти и т.п. - какие модификаторы нужны для выбранного блюда
        public int StopListItems;
        /// <summary>
        /// Receipt rows run as all promo entries, then all combos, then standalone items.
        /// IsSelected, GetSelectedLine, SelectFirstActiveLine and DeleteAllItems index this joined
        /// list. A promo entry below zero has no selectable item.
        /// </summary>
        public int[] ItemPositions;//порядковый номер всех блюдв заказа, которые не входят в комбо
        public int[] ComboPositions;//порядковый номер комбо в части SalesWindow1.rtf, которая отображает состав заказа
        public int[] PromoPositions;// порядковый номер промо-акций в части SalesWindow1.rtf
        public int Selected; // выделенный нами пункт внутри заказа. -1 - нет выделенного пункта
        public int ComboSelected; // выделенное нами имя комбо. -1 - нет выделенного имени комбо
        public int NewSelected;// сохраняет прежнее значение Selected до отправки заказа на печать,
        public int NewComboSelected;// сохраняет прежнее значение ComboSelected до отправки заказа на печать
        /// <summary>
        /// IsSelected writes both saved values every time it runs, whatever row was clicked.
        /// </summary>
        public int SavedNewSelected;// сохраняет прежнее значение Selected в момент подтотала
        public int SavedNewComboSelected;// сохраняет прежнее значение ComboSelected в момент подтотала
        public bool SavedMultiAllowed; // сохраняется флаг multiAllowed (умножение на цифровые клавиши) в момент подтотала
        public OrderDto SavedOrder;// сохраняется ссылка на заказ в момент получения ответа подтотала
        /// <summary>
        /// SetOrderNumber resets this to -1.
        /// </summary>
        public int SavedRevisionNumber; // сохраняется внутренний номер версии заказа для проверки устаревания заказа в момент получения ответа подтотала
        public string SavedOrderString; // сохраняется заказ в формате строк доставки на случай отката
        public string ReceiptLines; //текст чека (состав заказа) в формате RTF
        public int ReceiptTotal; // полученная сумма заказа (число в текстовом формате)
        public OrderTypes PreviousOrderType; // предыдущий тип заказа (связано с представлением Сторнировать товар)
        public int CashPaid;// внесенная оплата наличными
        public int CardPaid;// внесенная оплата картой
        public int SbpPaid;// внесенная оплата СБП
        public int Change;// сдача с внесенной оплаты
        /// <summary>
        /// RemoveAllPayments clears this flag. RemovePayments does not check it.
        /// </summary>
        public bool PaymentExist;// таймер работает. Существуют внесенные оплаты.
        public bool ProcessedPaymentExist;// Существуют фискализированные внесенные оплаты.
        public string Phone;
        public string Email;
        /// <summary>
        /// A cache of modifier snapshots for the current selection, keyed by currentOrderId,
        /// currentModificatorsItemPos and currentModificatorsComboPos. A single item uses slot 0. A
        /// combo uses one slot per group. CancelGrill reads these slots, so they must be filled
        /// before it is called.
        /// </summary>
        private List<InternalItem> currentModificators;
        private int currentModificatorsItemPos;
        private int currentModificatorsComboPos;
        private int currentOrderId;
        private readonly XElement loadedCodes;
        private readonly Settings settings;
        /// <summary>
        /// The combo-assembly fields go by ref into InternalOrder.MakeCreatedCombo, which may
        /// advance or end them. choosePositions and choosePositionsForbiddens are indexed with the
        /// same chooseItemNum in AddItemToCreatedCombo, so the two lists must stay the same length.
        /// </summary>
        public bool IsMakeComboOnProcess;
        public int MakeComboStep;
        private List<string> chooseItems;
        private List<int> choosePositions;
        private List<string[]> choosePositionsForbiddens;//Текущие запрещённые группы модификаторов при добавлении блюда в комбо (при чтении из ExtendedProperties)
        private readonly WorkingTimestampService workingTimestampService;
        private readonly ReceiptLinesTotalService receiptLinesTotalService;
        private readonly ReceiptLinesCoreService receiptLinesCoreService;
        private readonly LoyaltyPointsService loyaltyPointsService;
        public bool IsPosInWriteOffMode; // Флаг полного списания товара (мерчандайзей), опция начала списания fastBar
        public bool IsNonFiscalPaymentMode; // Фалг полного списания товара (мерчандайзей), режим оплаты
        public bool IsEmployeeFood;
        public bool IsStornoProducts; // Флаг того, что стернируются блюда 
        public bool SkipCar; // Флаг того, что надо печатать с ключом SkipCar=1
        /// <summary>
        /// DeletePaymentLock and SetTotalFlag emit nothing while this is true. NewOrder sets it
        /// back to false.
        /// </summary>
        public bool Deleted; // показывает, что заказ был удален и дальнейшая работа с заказом блокируется
        public List<QrInfo> QrCodes; // служит для определения распознанных QR-кодов по содержимому.
        public DriveThruLogic DriveThruLogic; // вспомогательный класс, для работы с драйвтру.
        public CounterLogic CounterLogic; // вспомогательный класс, для работы с кассой.
        public WalkUpWindowLogic WalkUpWindowLogic; // вспомогательный класс, для работы с кассой.
        public CafeLogic CafeLogic; // вспомогательный класс, для работы с кассой.
        public ColdKiosk ColdKiosk; // вспомогательный класс, для работы с кассой.
        /// <summary>
        /// FindPhoto pairs DriveThruScreen.orders and DriveThruScreen.photos by index.
        /// GetSavedAutoOrders resets its countChanged and sets saveOffset.
        /// </summary>
        public DriveThruScreen DriveThruScreen;
        private ComboSteps comboSteps;
        private bool isDeliveryOrder;//Флаг заказа с учётом доставки. 
        public FiscalizationType FiscalizationType; // тип фискализации чека
        /// <summary>
        /// Set by DeleteOrder. Cleared by NewOrder and SetFinishedState.
        /// </summary>
        private bool deleting;

        /// <summary>
        /// Keeps the storno flag and InternalOrder's manager stop-edit-session setting in step by
        /// sending both flags at once. The flag also turns off printing through IsPrintNeed.
        /// </summary>
        public void SetIsStornoProduct(bool isStornoProduct)
        {
            IsStornoProducts = isStornoProduct;
            InternalOrder.UpdateExecStopEditSessionAsManager(IsStornoProducts, IsPosInWriteOffMode); 
        }

        /// <summary>
        /// Mirrors SetIsStornoProduct for the write-off flag. Both setters pass the current value
        /// of the other flag, so calling either one alone never loses the other.
        /// </summary>
        public void SetIsWriteOff(bool isWriteOff)
        {
            IsPosInWriteOffMode = isWriteOff;
            InternalOrder.UpdateExecStopEditSessionAsManager(IsStornoProducts, IsPosInWriteOffMode);
        }

        /// <summary>
        /// Linear search that compares codes upper-cased on both sides, so "ab12" finds "AB12". It
        /// returns the first match or null, and qrCode must not be null. Entries in state Deleted
        /// are still returned, so callers check State themselves.
        /// </summary>
        public QrInfo SearchQr(string qrCode)
        {
            QrInfo result = null;
            int i = 0;
            while (i < QrCodes.Count && QrCodes[i].Code.ToUpper() != qrCode.ToUpper())
            {
                i++;
            }
            if (i < QrCodes.Count)
            {
                result = QrCodes[i];
            }
            return result;
        }

        /// <summary>
        /// Counts codes that are neither Deleted nor loyalty. For example, codes {Added, Deleted,
        /// Added loyalty} give 1. GetPromoCount differs by also counting loyalty codes.
        /// </summary>
        public int CountPromos()
        {
            int result = 0; // количество QR кодов акций обычных акций (не лояльности)
            for (int i = 0; i < QrCodes.Count; i++)
            {
                if (QrCodes[i].State != QrInfo.QrState.Deleted && !QrCodes[i].IsLoyalty)
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// Only a code that is unknown, or was set to Deleted, goes further. A code already Adding
        /// or Added returns an empty command and an empty error. The limit of four is checked
        /// before the code is added. With four active non-loyalty codes, errorMsg is set and
        /// QrCodes stays unchanged.
        /// </summary>
        public string AddQr(string qrCode, out string errorMsg)
        {
            errorMsg = string.Empty;
            string command = string.Empty;
            QrInfo info = SearchQr(qrCode);
            if ((info == null) || (info.State == QrInfo.QrState.Deleted))
            {
                const int MaxPromos = 4;
                if (CountPromos() < MaxPromos)
                {
                    if (info == null)
                    {
                        info = new QrInfo(qrCode);
                        QrCodes.Add(info);
                    }
                    else
                    {
                        // перемещение элемента в конец очереди
                        info.State = QrInfo.QrState.Adding;
                        // Removing and then appending puts the revived entry at the end of
                        // QrCodes, the same place a brand-new code would take.
                        QrCodes.Remove(info);
                        QrCodes.Add(info);
                    }
                    // The returned command comes from InternalOrder.AddQr. This method only
                    // maintains the local QR list.
                    command = InternalOrder.AddQr(qrCode);
                }
                else
                {
                    errorMsg = InternalMessage.MaxPromotionsAdded;
                }
            }
            return command;
        }

        /// <summary>
        /// Fills every promo group whose PromoItems slot is -1 with an order position for the first
        /// product of that group. It uses that product's current PromoSize when one is set. It
        /// finishes by compacting the order and producing the edit command, whether or not anything
        /// was assigned.
        /// </summary>
        public void SplitOrAddProducts(int promoId, bool addAllowed, out string command)
        {
            // With addAllowed false, existing items may only be split, and only when every open
            // group can be served. A mix of split and unserved groups is never produced.
            if (!addAllowed)
            {
                bool splittingPossible = true;
                // The outer loop stops at the first group that cannot be split, because
                // splittingPossible is part of its condition.
                for (int j = 0; j < InternalOrder.Promos[promoId].PromoGroups.Count && splittingPossible;
                    j++)
                {
                    if (InternalOrder.Promos[promoId].PromoItems[j] == -1)
                    {
                        int amount = 1;
                        string size = string.Empty;
                        PromoProductDto promoProduct = InternalOrder.Promos[promoId].PromoGroups[j].PromoProducts[0];
                        if (promoProduct.PromoSize != null && promoProduct.PromoSize.Current != null)
                        {
                            size = promoProduct.PromoSize.Current;
                        }
                        // Counts later open groups that want the same article and size. For open
                        // groups A, A, B this checks A with amount 2 at j=0, A with amount 1 at
                        // j=1, and B with amount 1. The first occurrence of an article therefore
                        // asks for the full demand.
                        for (int k = j + 1; k < InternalOrder.Promos[promoId].PromoItems.Count; k++)
                        {
                            if (InternalOrder.Promos[promoId].PromoItems[k] == -1)
                            {
                                string sizeK = string.Empty;
                                PromoProductDto promoProductDtoK = InternalOrder.Promos[promoId].PromoGroups[k].PromoProducts[0];
                                if (promoProductDtoK.PromoSize != null && promoProductDtoK.PromoSize.Current != null)
                                {
                                    sizeK = promoProductDtoK.PromoSize.Current;
                                }
                                if ((promoProduct.Number == promoProductDtoK.Number) && (size == sizeK))
                                {
                                    amount++;
                                }
                            }
                        }
                        splittingPossible = InternalOrder.IsSplitProductPossible(amount, promoProduct.Number, size);
                    }
                }
                if (splittingPossible)
                {
                    for (int j = 0; j < InternalOrder.Promos[promoId].PromoGroups.Count; j++)
                    {
                        if (InternalOrder.Promos[promoId].PromoItems[j] == -1)
                        {
                            int itemPos;
                            string size = string.Empty;
                            PromoProductDto promoProduct = InternalOrder.Promos[promoId].PromoGroups[j].PromoProducts[0];
                            if (promoProduct.PromoSize != null && promoProduct.PromoSize.Current != null)
                            {
                                size = promoProduct.PromoSize.Current;
                            }
                            // Records the position SplitProduct reports and marks the promo
                            // changed. A group whose split fails here stays at -1.
                            if (InternalOrder.SplitProduct(promoProduct.Number, size, out itemPos))
                            {
                                InternalOrder.Promos[promoId].PromoItems[j] = itemPos;
                                InternalOrder.Promos[promoId].Change = true;
                            }
                        }
                    }
                }
            }
            else // addAllowed == true
            {
                for (int j = 0; j < InternalOrder.Promos[promoId].PromoGroups.Count;
                    j++)
                {
                    if (InternalOrder.Promos[promoId].PromoItems[j] == -1)
                    {
                        int itemPos;
                        string size = string.Empty;
                        PromoProductDto promoProduct = InternalOrder.Promos[promoId].PromoGroups[j].PromoProducts[0];
                        if (promoProduct.PromoSize != null && promoProduct.PromoSize.Current != null)
                        {
                            size = promoProduct.PromoSize.Current;
                        }
                        // With addAllowed true, each open group is first split from an existing
                        // item. Only when that fails is a new hidden item of amount 1 appended for
                        // it.
                        bool spitOrAdd = InternalOrder.SplitProduct(promoProduct.Number, size, out itemPos);
                        if (spitOrAdd)
                        {
                            InternalOrder.Promos[promoId].PromoItems[j] = itemPos;
                            InternalOrder.Promos[promoId].Change = true;
                        }
                        else if (addAllowed)
                        {
                            // Добавляется 1 позиция
                            var newPosition = new InternalItem();
                            // A new item gets exactly three empty Other lists. IsModificatorExist
                            // reads Other[0] to Other[2], so fewer would throw when indexed.
                            for (int k = 0; k < 3; k++)
                            {
                                newPosition.Other.Add(new List<InternalModificator>());
                            }
                            newPosition.Create = true;
                            newPosition.SetHidden();
                            newPosition.Article = promoProduct.Number;
                            newPosition.Amount = 1;
                            newPosition.Size = size;
                            // The comment tag takes the letter after the highest letter already
                            // used for this article and size.
                            newPosition.Comment = "Позиция=" +
                                InternalOrder.NextLetter(InternalOrder.MaxLetter(newPosition.Article, false, newPosition.Size)).ToString();
                            InternalOrder.Items.Add(newPosition);
                            // New items are numbered after printed ones, the same layout IsDeleted
                            // assumes. With 5 printed items and 2 new items after this Add, the
                            // slot gets 5 + 2 − 1 = 6, the item just appended.
                            InternalOrder.Promos[promoId].PromoItems[j] =
                                InternalOrder.PrintedItems.Count + InternalOrder.Items.Count -
                                1;
                            InternalOrder.Promos[promoId].Change = true;
                        }
                    }
                }
            }
            // Compact gets the current selection by ref. GetCommand then gets the pending
            // selection and produces the edit command for all changes made above.
            InternalOrder.Compact(true, ref ComboSelected, ref Selected);
            InternalOrder.GetCommand(IsPrintNeed(), out command, ref NewComboSelected, ref NewSelected);
        }

        /// <summary>
        /// Only "QR" and "ОплатаКартой" set flags. Any other text sets nothing, but the comment is
        /// still rebuilt from the current flags and its change command returned. Both flags add a
        /// header row that IsSelected and GetSelectedLine account for.
        /// </summary>
        public string AddComment(string comment)
        {
            if (comment == "QR")
            {
                InternalOrder.QrComment = true;
            }
            else
            {
                if (comment == "ОплатаКартой")
                {
                    InternalOrder.CardComment = true;
                }
            }
            string outputComment = InternalOrder.CreateOrderComment();
            return InternalOrder.ChangeOrderComment(outputComment);
        }

        /// <summary>
        /// Adds, removes or replaces units of a product. When InternalOrder.AddProduct returns
        /// true, it supplies a replacement id and amount, and the loop runs again with them. The
        /// delete paths never set replaced, so they end the loop.
        /// </summary>
        public void AddProduct(string productId, bool isMultiplier, int productAmount, bool isHappyHour,
            string sizeType, out string errorMsg, out string command)
        {
            bool replaced = true; // замена блюда?
            errorMsg = string.Empty;
            command = string.Empty;
            // The pending selection starts from the current one so InternalOrder can move it while
            // editing.
            NewSelected = Selected;
            NewComboSelected = ComboSelected;
            // замена блюда, если нужно "Замените кетчуп на майонез"
            while (replaced)
            {
                replaced = false;
                int curCount = InternalOrder.CountItems(productId, isHappyHour, ref sizeType);

                // In multiplier mode productAmount is the target count, not an increment. With 3
                // in the order, target 5 adds 2, and target 1 starts a deletion count of 2 and
                // deletes 2.
                if (isMultiplier)
                {
                    if (curCount < productAmount)
                    {
                        string newId;
                        int newAmount;
                        if (InternalOrder.AddProduct(IsPrintNeed(), productId, isMultiplier, productAmount - curCount,
                            isHappyHour, sizeType, PromoPositions, ComboPositions, ItemPositions, out newId,
                            out newAmount, out errorMsg, out command, ref NewComboSelected, ref NewSelected))
                        {
                            replaced = true;
                            productId = newId;
                            productAmount = newAmount;
                        }
                    }
                    else if (productAmount < curCount)
                    {
                        DeletionCountHelper.StartDeletion(curCount - productAmount);
                        InternalOrder.DeleteProducts(IsPrintNeed(), productId, curCount - productAmount, isHappyHour,
                            sizeType, true, out command, ref NewComboSelected, ref NewSelected);
                        // After a deletion the pending selection moves to the first row that is
                        // still live.
                        SelectFirstActiveLine(ref NewComboSelected, ref NewSelected);
                    }
                    else if ((productAmount == 0) && (curCount == 0))
                    {
                        // Если товар не найден и удаляется 0 элементов, убираем замену,
                        // которая соответсвует замене соуса.
                        string newId = InternalOrder.ReplaceSauceCode(productId);
                        if (newId != productId)
                        {
                            curCount = InternalOrder.CountItems(newId, false, ref sizeType);
                            if (curCount > 0)
                            {

                                DeletionCountHelper.StartDeletion(curCount - productAmount);
                                InternalOrder.DeleteProducts(IsPrintNeed(), newId, curCount - productAmount,
                                    isHappyHour, sizeType, true, out command, ref NewComboSelected, ref NewSelected);
                                SelectFirstActiveLine(ref NewComboSelected, ref NewSelected);
                            }
                        }
                    }
                }
                else // not multiplier
                {
                    // Without a multiplier the amount is an increment. Zero or negative does
                    // nothing.
                    if (productAmount > 0)
                    {
                        string newId;
                        int newAmount;
                        if (InternalOrder.AddProduct(IsPrintNeed(), productId, isMultiplier, productAmount, isHappyHour,
                            sizeType, PromoPositions, ComboPositions, ItemPositions, out newId, out newAmount,
                            out errorMsg, out command, ref NewComboSelected, ref NewSelected))
                        {
                            replaced = true;
                            productId = newId;
                            productAmount = newAmount;
                        }
                    }
                }
            }
        }

        #region Добавление комбо из блюда

        /// <summary>
        /// True when any default in the group has the requested combo size. A group with no
        /// defaults gives false.
        /// </summary>
        private static bool IsComboSizeExistInGroup(ComboGroupDto group, string sizeType)
        {
            int i = 0;
            while (i < group.Defaults.Count && group.Defaults[i].ComboSize != sizeType)
            {
                i++;
            }
            return i < group.Defaults.Count;
        }

        /// <summary>
        /// Looks the code up among the combos InternalOrder returns for the stop list. A missing
        /// code is unavailable. A found combo is available only when every variable group has a
        /// default of the requested size, so a combo with no variable groups always counts as
        /// available.
        /// </summary>
        private bool IsComboAvailable(string code, string sizeType)
        {
            bool available = false;
            ComboDto[] combos = InternalOrder.GetComboWithStopListDto(productsAndCombos);
            int i = 0;
            while (i < combos.Length && code != combos[i].Code)
            {
                i++;
            }
            if (i < combos.Length)
            {
                int j = 0;
                while ((j < combos[i].VariableGroups.Count) && IsComboSizeExistInGroup(combos[i].VariableGroups[j], sizeType))
                {
                    j++;
                }
                if (j == combos[i].VariableGroups.Count)
                {
                    available = true;
                }
            }
            return available;
        }

        //Добавляет команды combo с блюдом, указанном в code, с кол-вом comboAmount. SalesWindow.txt не меняется
        public bool AddCombo(string code, bool isMultiplier, int comboAmount, string sizeType, out string command)
        {
            bool addCombo = false;
            command = string.Empty;
            if (IsComboAvailable(code, sizeType))
            {
                int current = InternalOrder.CountCombos(code, sizeType);
                if (isMultiplier)
                {
                    if (current < comboAmount)
                    {
                        InternalOrder.AddCombo(IsPrintNeed(), code, isMultiplier, comboAmount - current, sizeType,
                            out command, out NewComboSelected, out NewSelected);
                    }
                    else
                    {
                        DeletionCountHelper.StartDeletion(current - comboAmount);
                        InternalOrder.DeleteCombo(IsPrintNeed(), code, current - comboAmount, sizeType, true, out command,
                            out NewComboSelected, out NewSelected);
                    }
                }
                else // not multiplier
                {
                    if (comboAmount > 0)
                    {
                        InternalOrder.AddCombo(IsPrintNeed(), code, isMultiplier, comboAmount, sizeType, out command,
                            out NewComboSelected, out NewSelected);
                    }
                }
                addCombo = true;
            }
            return addCombo;
        }

        #endregion

        /// <summary>
        /// Passes InternalOrder's integer result straight back. The pending selection is updated by
        /// ref.
        /// </summary>
        public int AddComboPart(string code, bool isMultiplier, int comboAmount, string comboSize, string codeSize,
            out string command)
        {
            command = string.Empty;
            return InternalOrder.AddComboPart(IsPrintNeed(), code, isMultiplier, comboAmount, comboSize, codeSize,
                out command, ref NewComboSelected, ref NewSelected);
        }

        /// <summary>
        /// Only builds the command. LocatorNum is not stored here, and the line is not wrapped in
        /// an edit session or ended with a newline.
        /// </summary>
        public void AddLocator(string locatorNum, out string command)
        {
            // AddLocator 101 2cf1b6d0-09f2-406c-9d0d-fb74cbfb5a04 59
            command = string.Format("AddLocator {0} {1} {2}", InternalOrder.OrderNum, InternalOrder.Guid, locatorNum);
        }

        /// <summary>
        /// Clears the locator locally and wraps DeleteLocator in the CreateEditSession /
        /// StopEditSession pair also used by payment removal and delivery commands. Each line ends
        /// in "\n".
        /// </summary>
        public string DeleteLocator()
        {
            InternalOrder.LocatorNum = string.Empty;
            string command = "CreateEditSession " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + "\n";
            command += "DeleteLocator " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + "\n";
            command += "StopEditSession " + InternalOrder.StopEditSessionManagerParam() + "\n";
            return command;
        }

        /// <summary>
        /// Counts new items, combos and printed items not marked Deleted, then subtracts each
        /// combo's group count. With 3 new items, 2 live printed items and one combo of 2 groups: 3
        /// + 1 + 2 − 2 = 4.
        /// </summary>
        public int GetPositionsCount()
        {
            return InternalOrder.Items.Count + InternalOrder.Combos.Count +
                InternalOrder.PrintedItems.Count(x => !x.Deleted) - InternalOrder.Combos.Sum(x => x.GetGroups(GetOldComboSize(x)).Count);
        }

        /// <summary>
        /// Sums amounts, skipping anything marked Delete. Printed items are also skipped when
        /// Deleted. Each live combo takes off its group count times its amount. New items of
        /// amounts 2 and 1 plus one combo of amount 1 with 2 groups give 3 + 1 − 2 = 2.
        /// </summary>
        public int GetItemsCount()
        {
            return InternalOrder.Items.Sum(x => x.Delete ? 0 : x.Amount) +
                InternalOrder.Combos.Sum(x => x.Delete ? 0 : x.Amount) +
                InternalOrder.PrintedItems.Sum(x => (x.Deleted || x.Delete) ? 0 : x.Amount) -
                InternalOrder.Combos.Sum(x => x.Delete ? 0 : (x.GetGroups(GetOldComboSize(x)).Count) * x.Amount);
        }

        public bool IsOnFly()
        {
            return InternalOrder.IsOnFly();
        }

        /// <summary>
        /// An item selection takes priority over a combo selection. selectedItem is used only for
        /// combos, as the index of the part inside the combo. Nothing happens when neither is
        /// selected or the target is gone.
        /// </summary>
        public void ChangeModificators(int selectedItem, int multiplier, int amount, string name, out string command)
        {
            command = string.Empty;
            if (Selected != -1)
            {
                if (!IsDeleted(Selected))
                {
                    // Перемещаем блюдо, если заказ уже пробивался на печать  
                    if (IsPrinted(Selected) && !IsOnFly())
                    {
                        NewSelected = InternalOrder.MoveItem(Selected);
                        int promoItemId = InternalOrder.GetPromoItemId(Selected);
                        if (promoItemId != -1)
                        {
                            InternalOrder.ReplacePromoItem(promoItemId, Selected, NewSelected);
                        }
                    }
                    else
                    {
                        NewSelected = Selected;
                    }
                    InternalOrder.ChangeModificators(IsPrintNeed(), NewSelected, multiplier, amount, name, out command,
                        ref NewComboSelected, ref NewSelected);
                }
            }
            else if (ComboSelected != -1)
            {
                if (!IsComboDeleted(ComboSelected))
                {
                    InternalOrder.ChangeComboModificators(IsPrintNeed(), ComboSelected, selectedItem, multiplier, amount,
                        name, out command, ref NewComboSelected, ref NewSelected);
                }
            }
        }

        /// <summary>
        /// Spaces in the category code are turned into '%' so the code stays one space-separated
        /// token. The argument order here is Guid, code, number, unlike most other commands.
        /// </summary>
        public string GetSetPriceCategoryCommand(string priceCatCode)
        {
            return string.Format("SetOrderPriceCategory {0} {1} {2}", InternalOrder.Guid, priceCatCode.Replace(' ', '%'),
                InternalOrder.OrderNum);
        }

        /// <summary>
        /// A read-only check for whether deleting the selected item would cancel its promo. It
        /// gives false when no item is selected, the item is gone or it is not a promo item. Combo
        /// selections are not checked.
        /// </summary>
        public bool IsDeleteProductCancelPromo()
        {
            bool promoRemoved = false;
            if (Selected != -1)
            {
                if (!IsDeleted(Selected))
                {
                    int promoItemId = InternalOrder.GetPromoItemId(Selected);
                    if (promoItemId != -1)
                    {
                        promoRemoved = InternalOrder.IsPromoItemDeleteCancelPromo(promoItemId, Selected);
                    }
                }
            }
            return promoRemoved;
        }

        /// <summary>
        /// Marks the selected combo and/or item with Delete and ManuallyDelete, compacts and builds
        /// the command. The selection then moves to the first live row. A plain item starts a
        /// deletion count of its amount. A promo item lets ReplacePromoItemOrRemove decide, and the
        /// return value reports whether the promo was cancelled.
        /// </summary>
        public bool DeleteProduct(out string command)
        {
            bool promoRemoved = false; // получается true, если с удалением блюда была отменена промо-акция
            command = string.Empty;
            if (ComboSelected != -1)
            {
                if (!IsComboDeleted(ComboSelected))
                {
                    InternalOrder.FindCombo(ComboSelected).Delete = true;
                    InternalOrder.FindCombo(ComboSelected).ManuallyDelete = true;
                    DeletionCountHelper.StartDeletion(InternalOrder.FindCombo(ComboSelected).Amount);
                    InternalOrder.Compact(true, ref NewComboSelected, ref NewSelected);
                    InternalOrder.GetCommand(IsPrintNeed(), out command, ref NewComboSelected, ref NewSelected);
                }
            }

            if (Selected != -1)
            {
                if (!IsDeleted(Selected))
                {
                    InternalOrder.GetItem(Selected).Delete = true;
                    InternalOrder.GetItem(Selected).ManuallyDelete = true;
                    int promoItemId = InternalOrder.GetPromoItemId(Selected);
                    if (promoItemId != -1)
                    {
                        promoRemoved = InternalOrder.ReplacePromoItemOrRemove(promoItemId, Selected);
                    }
                    else
                    {
                        DeletionCountHelper.StartDeletion(InternalOrder.GetItem(Selected).Amount);
                    }
                    InternalOrder.Compact(true, ref ComboSelected, ref Selected);
                    InternalOrder.GetCommand(IsPrintNeed(), out command, ref NewComboSelected, ref NewSelected);
                }
            }
            SelectFirstActiveLine(ref NewComboSelected, ref NewSelected);
            return promoRemoved;
        }

        /// <summary>
        /// Walks the joined row list. For 1 promo, 2 combos and 3 items, i=0 is the promo, i=1..2
        /// are combos 0..1, and i=3..5 are items 0..2. Live entries are marked Delete and
        /// ManuallyDelete. Every promo that still has items is then marked Delete before one
        /// compact and command pass.
        /// </summary>
        public void DeleteAllItems(out string command)
        {
            for (int i = 0; i < PromoPositions.Length + ComboPositions.Length + ItemPositions.Length; i++)
            {
                int j = i;
                if (j < PromoPositions.Length)
                {
                    if (PromoPositions[j] >= 0)
                    {
                        InternalItem item = FindItem(PromoPositions[j]);
                        item.Delete = true;
                        item.ManuallyDelete = true;
                    }
                }
                else if (j < PromoPositions.Length + ComboPositions.Length)
                {
                    j -= PromoPositions.Length;
                    if (!IsComboDeleted(ComboPositions[j]))
                    {
                        InternalComboItem combo = FindCombo(ComboPositions[j]);
                        combo.Delete = true;
                        combo.ManuallyDelete = true;
                    }
                }
                else
                {
                    j -= (PromoPositions.Length + ComboPositions.Length);
                    if (!IsDeleted(ItemPositions[j]))
                    {
                        InternalItem item = FindItem(ItemPositions[j]);
                        item.Delete = true;
                        item.ManuallyDelete = true;
                    }
                }
            }
            for (int j = 0; j < InternalOrder.Promos.Count; j++)
            {
                if (InternalOrder.Promos[j].PromoItems.Count > 0)
                {
                    InternalOrder.Promos[j].Delete = true;
                }
            }
            InternalOrder.Compact(true, ref NewComboSelected, ref NewSelected);
            InternalOrder.GetCommand(IsPrintNeed(), out command, ref NewComboSelected, ref NewSelected);
        }

        /// <summary>
        /// Resets the auto-combo candidate list with InitProducts, then offers every live
        /// standalone item that has no discount applied.
        /// </summary>
        public void ListItems(AutoCombos combosList)
        {
            combosList.InitProducts();
            for (int i = 0; i < ItemPositions.Length; i++)
            {
                if (!IsDeleted(ItemPositions[i]))
                {
                    InternalItem item = FindItem(ItemPositions[i]);
                    if (!item.IsDiscountApplied)
                    {
                        combosList.AddProduct(item);
                    }
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive membership test. An empty list gives false.
        /// </summary>
        private static bool IsProductSizeExist(string size, List<string> sizes)
        {
            int i = 0;
            while (i < sizes.Count && size != sizes[i])
            {
                i++;
            }
            return i < sizes.Count;
        }

        /// <summary>
        /// Offers advice for the part of each live, undiscounted item not already taken by
        /// auto-combos. With amount 3 and a split amount of 2, one unit goes to advices. A small
        /// item may then be offered as middle and a middle one as big, only if the item lists that
        /// size. Big items get no upsell.
        /// </summary>
        public void ListItemsForAdvice(Advices advices, AutoCombos autoCombos)
        {
            advices.InitProducts();
            for (int i = 0; i < ItemPositions.Length; i++)
            {
                if (!IsDeleted(ItemPositions[i]))
                {
                    InternalItem item = FindItem(ItemPositions[i]);
                    if (!item.IsDiscountApplied)
                    {
                        int splitAmount = autoCombos.GetSplitAmount(item);
                        if ((item.Amount - splitAmount) > 0)
                        {
                            int amount = advices.AddProduct(item, item.Amount - splitAmount);
                            if (item.Sizes.Count > 0)
                            {
                                if (item.Size == settings.Size.Small)
                                {
                                    if (IsProductSizeExist(settings.Size.Middle, item.Sizes))
                                    {
                                        advices.AddBiggerSize(item, settings.Size.Middle, amount);
                                    }
                                }
                                else if (item.Size == settings.Size.Middle)
                                {
                                    if (IsProductSizeExist(settings.Size.Big, item.Sizes))
                                    {
                                        advices.AddBiggerSize(item, settings.Size.Big, amount);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits off the units each auto-combo claims so CreateCombos can build them from separate
        /// items.
        /// </summary>
        private void SplitItems(AutoCombos combosList)
        {
            for (int i = 0; i < ItemPositions.Length; i++)
            {
                if (!IsDeleted(ItemPositions[i]))
                {
                    InternalItem item = FindItem(ItemPositions[i]);
                    if (!item.IsDiscountApplied)
                    {
                        int splitAmount = combosList.GetSplitAmount(item);
                        if (splitAmount > 0)
                        {
                            InternalOrder.SplitProductByOne(item, splitAmount);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes combos from the list until GetCombo returns false and builds comboCounts copies of
        /// each. An entry with a null id list is taken but builds nothing. The last combo in the
        /// order ends up selected, or -1 when the order has no combos.
        /// </summary>
        public void CreateCombos(AutoCombos combosList)
        {
            while (combosList.GetCombo(out string code, out string size, out List<int> itemIDsList, out int comboCounts,
                out List<string[]> forbiddenLists))
            {
                if (itemIDsList != null)
                {
                    for (int i = 0; i < comboCounts; i++)
                    {
                        InternalOrder.BuildNewInternalCombo(code, size, itemIDsList, InternalOrder.GetPriceCategory(),
                            forbiddenLists);
                    }
                }
            }
            Selected = -1;
            ComboSelected = InternalOrder.Combos.Count - 1;
        }

        /// <summary>
        /// int.Parse throws when orderNumber is not a whole number. The saved revision is reset to
        /// -1.
        /// </summary>
        public void SetOrderNumber(string orderNumber, string orderGuid)
        {
            int orderNum = int.Parse(orderNumber);
            InternalOrder.SetOrderNumber(orderNum, orderGuid);
            SavedRevisionNumber = -1;
        }

        private bool IsPrinted(int orderPos)
        {
            return InternalOrder.IsPrinted(orderPos);
        }

        /// <summary>
        /// Positions from 0 up to PrintedItems.Count are printed items and use their Deleted flag.
        /// The next Items.Count positions are new items and count as live here. Anything past that
        /// counts as deleted. With 4 printed and 2 new items, position 5 is live and 6 is deleted.
        /// Negative positions give false. The Delete flag of new items is not checked here.
        /// </summary>
        public bool IsDeleted(int orderPos)
        {
            bool deleted = false;
            int posCount = InternalOrder.PrintedItems.Count;
            int newPosCount = InternalOrder.Items.Count;
            if (orderPos >= 0)
            {
                deleted = orderPos >= posCount + newPosCount;
                if (!deleted)
                {
                    if (orderPos < posCount)
                    {
                        deleted = InternalOrder.PrintedItems[orderPos].Deleted;
                    }
                }
            }
            return deleted;
        }

        /// <summary>
        /// Only a range check. A combo marked Delete but still in the list counts as not deleted,
        /// which is why SelectFirstActiveLine also checks Delete.
        /// </summary>
        public bool IsComboDeleted(int orderPos)
        {
            return orderPos >= InternalOrder.Combos.Count;
        }

        public InternalItem FindItem(int pos)
        {
            return InternalOrder.GetItem(pos);
        }

        public InternalComboItem FindCombo(int pos)
        {
            return InternalOrder.FindCombo(pos);
        }

        public string GetComboSize(InternalComboItem combo)
        {
            return InternalOrder.GetComboSize(combo);
        }

        public string GetOldComboSize(InternalComboItem combo)
        {
            return InternalOrder.GetOldComboSize(combo);
        }

        /// <summary>
        /// True while any QR code is still Adding. Otherwise it checks each Added promo that is
        /// waiting: one marked Empty waits until all its slots are -1, and the others wait until
        /// every slot is filled. For example, Wait with Empty false and items [3, −1] stops at
        /// index 1 and reports active. Unlike IsPromoInProcess, it never clears Wait.
        /// </summary>
        public bool IsPromoActive()
        {
            bool result = false;
            for (int i = 0; i < QrCodes.Count; i++)
            {
                if (QrCodes[i].State == QrInfo.QrState.Adding)
                {
                    result = true;
                    log.Info($"QR код добавляется.");
                }
            }
            if (!result)
            {
                for (int i = 0; i < InternalOrder.Promos.Count; i++)
                {
                    QrInfo info = SearchQr(InternalOrder.Promos[i].Code);
                    if ((info != null) && (info.State == QrInfo.QrState.Added) && info.Wait)
                    {
                        int j = 0;
                        while (j < InternalOrder.Promos[i].PromoItems.Count &&
                            ((!info.Empty && (InternalOrder.Promos[i].PromoItems[j] != -1)) ||
                            (info.Empty && (InternalOrder.Promos[i].PromoItems[j] == -1))))
                        {
                            j++;
                        }
                        if (j < InternalOrder.Promos[i].PromoItems.Count)
                        {
                            result = true;
                        }
                    }
                }
                if (result)
                {
                    log.Info($"Ожидаем обновления промо акции.");
                }
            }
            return result;
        }

        /// <summary>
        /// Counts every non-Deleted code, loyalty codes included.
        /// </summary>
        public int GetPromoCount()
        {
            int result = 0; // количество QR кодов акций
            for (int i = 0; i < QrCodes.Count; i++)
            {
                if (QrCodes[i].State != QrInfo.QrState.Deleted)
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// Any exception from the core service is logged and swallowed. ReceiptLines then keeps its
        /// previous text, and the method still returns true because changed starts as true.
        /// </summary>
        public bool UpdateReceiptLines(bool showPrices, bool showSauceError, List<int> notActive,
            ref int comboSelected, ref int selected)
        {
            var changed = true;

            try
            {
                ReceiptLines = receiptLinesCoreService.MakeReceiptLines(showPrices, showSauceError,
                notActive, ref comboSelected, ref selected, ref changed);
            }
            catch (Exception exc)
            {
                log.Error(exc, $"Не удалось отобразить заказ в строки.");
            }


            return changed;
        }

        /// <summary>
        /// Empty until InternalOrder reports itself Loaded. The null check covers calls made before
        /// an order exists.
        /// </summary>
        public string OrderNumber()
        {
            string result = string.Empty;
            if ((InternalOrder != null) && InternalOrder.Loaded)
            {
                result = InternalOrder.OrderNum.ToString();
            }
            return result;
        }

        /// <summary>
        /// Picks the first live row of the joined list. A promo needs a slot of zero or more. A
        /// combo must be in range and not marked Delete. An item must pass IsDeleted and not be
        /// marked Delete. The found index is then passed through SelectComboPos or SelectPos. When
        /// nothing is found, both refs are left as they were.
        /// </summary>
        public void SelectFirstActiveLine(ref int comboSelected, ref int selected)
        {
            int i = 0;
            bool found = false;
            while ((i < PromoPositions.Length + ComboPositions.Length + ItemPositions.Length) && !found)
            {
                int j = i;
                if (j < PromoPositions.Length)
                {
                    if (PromoPositions[j] >= 0)
                    {
                        comboSelected = -1;
                        selected = PromoPositions[j];
                        found = true;
                    }
                }
                else if (j - PromoPositions.Length < ComboPositions.Length)
                {
                    j -= PromoPositions.Length;
                    if (!IsComboDeleted(ComboPositions[j]) && !(FindCombo(ComboPositions[j]).Delete))
                    {
                        comboSelected = ComboPositions[j];
                        selected = -1;
                        found = true;
                    }
                }
                else
                {
                    j -= (PromoPositions.Length + ComboPositions.Length);
                    if (!IsDeleted(ItemPositions[j]) && !(FindItem(ItemPositions[j]).Delete))
                    {
                        selected = ItemPositions[j];
                        comboSelected = -1;
                        found = true;
                    }
                }
                i++;
            }
            if (found)
            {
                if (comboSelected != -1)
                {
                    comboSelected = InternalOrder.SelectComboPos(comboSelected);
                }
                else if (selected != -1)
                {
                    selected = InternalOrder.SelectPos(selected);
                }
            }
        }

        /// <summary>
        /// Maps a clicked receipt row to a selection. Header rows for the QR comment, card comment
        /// and SkipCar come first, so one is taken off pos for each flag set. With QrComment and
        /// SkipCar set, 1 promo and 2 combos, row 4 becomes 2 and selects ComboPositions[1].
        /// Outside Sales nothing is selected.
        /// </summary>
        public bool IsSelected(int pos, out string command)
        {
            bool result = false;
            command = string.Empty;
            if (State == OrderState.Sales)
            {
                if (InternalOrder.QrComment) pos--;
                if (InternalOrder.CardComment) pos--;
                if (InternalOrder.SkipCar) pos--;
                if (pos < PromoPositions.Length)
                {
                    if (PromoPositions[pos] >= 0)
                    {
                        ComboSelected = -1;
                        Selected = PromoPositions[pos];
                        InternalOrder.Selected(IsPrintNeed(), ComboSelected, Selected, false,
                            out command, out NewComboSelected, out NewSelected);
                        result = true;
                    }
                }
                else if (pos - PromoPositions.Length < ComboPositions.Length)
                {
                    pos -= PromoPositions.Length;
                    if (!IsComboDeleted(ComboPositions[pos]))
                    {
                        ComboSelected = ComboPositions[pos];
                        Selected = -1;
                        InternalOrder.Selected(IsPrintNeed(), ComboSelected, Selected, false,
                            out command, out NewComboSelected, out NewSelected);
                        result = true;
                    }
                }
                else
                {
                    pos -= (PromoPositions.Length + ComboPositions.Length);
                    if (!IsDeleted(ItemPositions[pos]))
                    {
                        ComboSelected = -1;
                        Selected = ItemPositions[pos];
                        InternalOrder.Selected(IsPrintNeed(), ComboSelected, Selected, false,
                            out command, out NewComboSelected, out NewSelected);
                        result = true;
                    }
                }
            }

            // When InternalOrder returned no command, nothing will refresh the receipt later, so
            // it is rebuilt here with the new selection.
            if (string.IsNullOrEmpty(command)) UpdateReceiptLines(State == OrderState.Sales, false, null, ref ComboSelected, ref Selected);

            SavedNewComboSelected = ComboSelected;
            SavedNewSelected = Selected;
            return result;
        }

        /// <summary>
        /// The reverse of IsSelected. A combo gives its index plus the promo count. An item is
        /// looked up among promos and then standalone items, and a standalone match wins. One row
        /// is then added for each header flag. Gives -1 outside Sales or when nothing matches.
        /// </summary>
        public int GetSelectedLine()
        {
            int result = -1;
            if (State == OrderState.Sales)
            {
                if (ComboSelected != -1)
                {
                    if (ComboPositions.Length > 0)
                    {
                        int i = 0;
                        while (i < ComboPositions.Length && ComboPositions[i] != ComboSelected)
                        {
                            i++;
                        }
                        if (i != ComboPositions.Length)
                        {
                            result = i + PromoPositions.Length;
                        }
                    }
                }
                if (Selected != -1)
                {
                    if (PromoPositions.Length > 0)
                    {
                        int i = 0;
                        while (i < PromoPositions.Length && PromoPositions[i] != Selected)
                        {
                            i++;
                        }
                        if (i != PromoPositions.Length)
                        {
                            result = i;
                        }
                    }
                    if (ItemPositions.Length > 0)
                    {
                        int i = 0;
                        while (i < ItemPositions.Length && ItemPositions[i] != Selected)
                        {
                            i++;
                        }
                        if (i != ItemPositions.Length)
                        {
                            result = i + PromoPositions.Length + ComboPositions.Length;
                        }
                    }
                }
                if (result != -1)
                {
                    if (InternalOrder.QrComment) result++;
                    if (InternalOrder.CardComment) result++;
                    if (InternalOrder.SkipCar) result++;
                }
            }
            return result;
        }

        /// <summary>
        /// A promo whose first slot is -1 counts as empty. It is marked Delete and its QR code set
        /// to Deleted. Promos with no slots at all are left alone.
        /// </summary>
        public void RemoveEmptyPromos()
        {
            for (int i = 0; i < InternalOrder.Promos.Count; i++)
            {
                if ((InternalOrder.Promos[i].PromoItems.Count > 0) && (InternalOrder.Promos[i].PromoItems[0] == -1))
                {
                    InternalOrder.Promos[i].Delete = true;
                    QrInfo info = SearchQr(InternalOrder.Promos[i].Code);
                    if (info != null)
                    {
                        info.State = QrInfo.QrState.Deleted;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the auto-combo list is confirmed. Items are then listed, searched,
        /// split and combined, in that order.
        /// </summary>
        private void BuildAutoCombos(AutoCombos combosList)
        {
            if (combosList.ConfirmStatus)
            {
                ListItems(combosList);
                if (combosList.SearchCombos())
                {
                    SplitItems(combosList);
                    CreateCombos(combosList);
                }
            }
        }

        /// <summary>
        /// Runs only the listing and search steps to report whether auto-combos could be built. No
        /// order item is split or combined.
        /// </summary>
        public bool CheckAutoCombos(AutoCombos combosList)
        {
            ListItems(combosList);
            return combosList.SearchCombos();
        }

        /// <summary>
        /// Applies the pending selection with the print flag set, then adds the print command
        /// unless the order is mobile. printingCount therefore stays 0 for mobile orders. A newline
        /// closes any non-empty result.
        /// </summary>
        private string ChangeSelectionAndPrint(out int printingCount)
        {
            printingCount = 0;
            string command;
            InternalOrder.Selected(IsPrintNeed(), ComboSelected, Selected, true, out command,
                out NewComboSelected, out NewSelected);
            if (!InternalOrder.IsMobile)
            {
                command += Print(out printingCount);
            }
            if (!string.IsNullOrEmpty(command))
            {
                command += "\n";
            }
            return command;
        }

        /// <summary>
        /// Ignored while drive-thru is active. The user action is compared with the enum member
        /// names, and a command is emitted only when the order type actually changes.
        /// </summary>
        private string ChangeOrderTypeCommand(string controlUserAction)
        {
            string command = string.Empty;
            if (!DriveThruLogic.IsActive())
            {
                if (controlUserAction == Id.ИтогНаВын.ToString())
                {
                    if (OrderType != OrderTypes.TakeOut)
                    {
                        command += InternalOrder.ChangeOrderType(OrderTypes.TakeOut);
                        OrderType = OrderTypes.TakeOut;
                    }
                }
                else if (controlUserAction == Id.ИтогДоставка.ToString())
                {
                    if (OrderType != OrderTypes.DeliveryCourier)
                    {
                        command += InternalOrder.ChangeOrderType(OrderTypes.DeliveryCourier);
                        OrderType = OrderTypes.DeliveryCourier;
                    }
                }
            }
            return command;
        }

        /// <summary>
        /// Removes the locator unless the order is a courier delivery or the setting keeps locators
        /// for take-out. Nothing is emitted when no locator is set.
        /// </summary>
        private string DeleteLocatorCommand()
        {
            string command = string.Empty;
            if ((OrderType != OrderTypes.DeliveryCourier) && !settings.Common.LocatorForTakeOutEnabled &&
                !string.IsNullOrEmpty(InternalOrder.LocatorNum))
            {
                command += DeleteLocator();
            }
            return command;
        }

        /// <summary>
        /// True when any of the five till helpers reports a payment terminal.
        /// </summary>
        private bool IsTillTypeWithPaymentTerminal()
        {
            return DriveThruLogic.IsPaymentTerminal() || CounterLogic.IsPaymentTerminal() ||
                WalkUpWindowLogic.IsPaymentTerminal() || CafeLogic.IsPaymentTerminal() ||
                ColdKiosk.IsPaymentTerminal();
        }

        /// <summary>
        /// For non-mobile orders this marks the total screen. TotalTimeStamp is written only on the
        /// first subtotal, in round-trip "O" format and local time. The payment-terminal flag is
        /// skipped for saved auto orders, the payment-opening time is written on every terminal
        /// subtotal, and any write-off reason is recorded. SetFinalState is added only if something
        /// was printed. Mobile orders get just the call-button time.
        /// </summary>
        private string CommandAfterItemsPrinting(int printingCount)
        {
            string command = string.Empty;
            if (!InternalOrder.IsMobile)
            {
                if (string.IsNullOrWhiteSpace(InternalOrder.TotalTimeStamp))
                {
                    command += InternalOrder.SetOrderExternalData("TotalTimeStamp", DateTime.Now.ToString("O"));
                }
                command += InternalOrder.SetOrderExternalData("ORDER_TOTAL_SCREEN", true.ToString(), false);

                bool isTerminal = IsTillTypeWithPaymentTerminal();
                if (InternalOrder.AutoOrderStatus != AutoOrderStatusTypes.Saved)
                {
                    command += InternalOrder.SetOrderExternalData("IsPaymentTerminal", isTerminal.ToString());
                }
                if (isTerminal)
                {
                    command += InternalOrder.SetOrderExternalData("OpenForPaymentTime", DateTime.Now.ToString("O"));
                }

                if (IsEmployeeFood || !string.IsNullOrEmpty(WriteOffReason))
                {
                    command += InternalOrder.SetOrderExternalData("WriteOffReason", GetWriteOffReason());
                }

                if (printingCount > 0)
                {
                    command += InternalOrder.SetFinalState(printingCount);
                }
            }
            else
            {
                command += InternalOrder.SetOrderExternalData("CallButtonClickTimeStamp", DateTime.Now.ToString("O"));
            }
            return command;
        }

        /// <summary>
        /// Runs both subtotal steps at once. PrepareSubTotal and SubTotalAfterPrepare stay public
        /// for callers that need to act between them.
        /// </summary>
        public string SubTotal(string controlUserAction, AutoCombos combosList)
        {
            var command = PrepareSubTotal(controlUserAction, combosList);
            SubTotalAfterPrepare();
            return command;
        }

        /// <summary>
        /// Receipt lines are rebuilt after the switch, so prices are hidden: the first argument is
        /// false because State is no longer Sales.
        /// </summary>
        public void SubTotalAfterPrepare()
        {
            State = OrderState.SubTotal;
            UpdateReceiptLines(State == OrderState.Sales, false, null, ref ComboSelected, ref Selected);
        }

        /// <summary>
        /// Order matters here. Auto-combos are built and empty promos dropped before printing, so
        /// the print command includes them. The printed count from ChangeSelectionAndPrint then
        /// decides whether CommandAfterItemsPrinting adds SetFinalState.
        /// </summary>
        public string PrepareSubTotal(string controlUserAction, AutoCombos combosList)
        {
            State = OrderState.PrepareSubTotal;
            BuildAutoCombos(combosList);
            RemoveEmptyPromos();
            string command = ChangeSelectionAndPrint(out int printingCount);
            command += ChangeOrderTypeCommand(controlUserAction);
            command += DeleteLocatorCommand();
            command += CommandAfterItemsPrinting(printingCount);

            return command;
        }

        /// <summary>
        /// The delivery variant of a subtotal. A configured stub product in the first new-item slot
        /// is marked for deletion. Receipt lines are rebuilt before printing. Printing runs even
        /// for mobile orders. Order type, locator, payment-opening time and write-off reason are
        /// not touched.
        /// </summary>
        public string SubTotalDelivery()
        {
            State = OrderState.SubTotal;
            if (IsDeliveryOrder && (InternalOrder.Items.Count > 0) &&
                    (InternalOrder.Items[0].Article == settings.Common.DeliveryDefaultProductStubCode))
            {
                InternalOrder.Items[0].Delete = true;
            }
            UpdateReceiptLines(State == OrderState.Sales, false, null, ref ComboSelected, ref Selected);
            RemoveEmptyPromos();
            string command;
            InternalOrder.Selected(IsPrintNeed(), ComboSelected, Selected, true, out command,
                out NewComboSelected, out NewSelected);
            command += Print(out int printingCount);
            if (!string.IsNullOrEmpty(command))
            {
                command += "\n";
            }
            if (string.IsNullOrWhiteSpace(InternalOrder.TotalTimeStamp))
            {
                command += InternalOrder.SetOrderExternalData("TotalTimeStamp", DateTime.Now.ToString("O"));
            }
            command += InternalOrder.SetOrderExternalData("ORDER_TOTAL_SCREEN", true.ToString(), false);
            if (InternalOrder.AutoOrderStatus != AutoOrderStatusTypes.Saved)
            {
                command += InternalOrder.SetOrderExternalData("IsPaymentTerminal",
                    (DriveThruLogic.IsPaymentTerminal() || WalkUpWindowLogic.IsPaymentTerminal() ||
                    CounterLogic.IsPaymentTerminal() || CafeLogic.IsPaymentTerminal() || ColdKiosk.IsPaymentTerminal())
                    .ToString());
            }

            // Если были внесены какие-то изменения, устанавливаем команду полной печати чека
            if (printingCount > 0)
            {
                command += InternalOrder.SetFinalState(printingCount);
            }

            return command;
        }

        public bool IsSubtotalAllowed()
        {
            return (Need.Count == 0) && (Sauces == 0) && (StopListItems == 0);
        }

        /// <summary>
        /// A non-blank TotalTimeStamp means a subtotal was taken at least once for this order,
        /// since only the subtotal paths write it.
        /// </summary>
        public bool WasSubtotalChosen()
        {
            return ((State == OrderState.Sales) || (State == OrderState.SubTotal))
                && !string.IsNullOrWhiteSpace(InternalOrder.TotalTimeStamp);
        }

        /// <summary>
        /// Starts a fresh order in Sales. It makes a new QR list and InternalOrder, zeroes the
        /// payments, clears combo-assembly and modifier caches, and applies the mode flags.
        /// InternalOrder is built before SetIsWriteOff and SetIsStornoProduct because both call
        /// into it. Setting IsDeliveryOrder also replaces DeliveryInfo. The loyalty values are
        /// cleared.
        /// </summary>
        public void NewOrder(bool isEmployeeFood, bool isSkipCar, bool isStornoProducts, bool isDeliveryOrder,
            bool isPosInWriteOffMode, string writeOffReason, bool isOutsourceDiscountMode, bool isNonFiscalPaymentMode)
        {
            State = OrderState.Sales;
            CashPaid = 0;
            CardPaid = 0;
            SbpPaid = 0;
            Change = 0;
            PaymentExist = false;
            QrCodes = new List<QrInfo>();
            InternalOrder = new InternalOrder(productsAndCombos, log, loadedCodes, settings, QrCodes, isStornoProducts,
                isDeliveryOrder, isPosInWriteOffMode);

            // With drive-thru inactive a new order defaults to courier delivery. Otherwise it
            // defaults to take-out.
            OrderType = ((!DriveThruLogic.IsActive()) ? OrderTypes.DeliveryCourier : OrderTypes.TakeOut);
            currentModificators = new List<InternalItem>();
            currentModificatorsItemPos = -1;
            currentModificatorsComboPos = -1;
            IsMakeComboOnProcess = false;
            MakeComboStep = 0;
            chooseItems = new List<string>();
            choosePositions = new List<int>();
            choosePositionsForbiddens = new List<string[]>();
            Phone = string.Empty;
            Email = string.Empty;
            ReceiptLines = string.Empty;
            SetIsWriteOff(isPosInWriteOffMode);
            WriteOffReason = writeOffReason;
            IsEmployeeFood = isEmployeeFood;
            SetIsStornoProduct(isStornoProducts);
            SkipCar = isSkipCar;
            Deleted = false;
            Selected = -1;
            ComboSelected = -1;
            NewSelected = -1;
            NewComboSelected = -1;
            IsDeliveryOrder = isDeliveryOrder;
            IsNonFiscalPaymentMode = isNonFiscalPaymentMode;
            FinishedDeliveryOrder = false;
            FiscalizationType = FiscalizationType.None;
            PaymentExist = false;
            deleting = false;
            FinishedOutsourceDiscount = false;
            IsOutsourceDiscountMode = isOutsourceDiscountMode;
            InternalOrder.IsOutsourceDiscountMode = IsOutsourceDiscountMode;
            LoyaltyPointsStatus = LoyaltyPointsStatus.WriteOffNotAvailable;
            LoyaltyPointsBalance = null;
            CanBurnLoyaltyPoints = false;
            LoyaltyPointsUsed = null;
            LoyaltyPointsDescription = string.Empty;
        }

        //Получает строку причины списания
        private string GetWriteOffReason()
        {
            if (IsEmployeeFood)
            {
                return settings.PaymentTypes.EmployeeMealsPaymentTypeName;
            }

            return WriteOffReason;
        }

        /// <summary>
        /// Builds "key=value" pairs joined by ';', with booleans written as "True"/"False".
        /// RestoreOrderTypeForStornoProducts looks for "IsStornoProductMode=True" in an order's
        /// PosState, the same form this method writes.
        /// </summary>
        private string PosStateString()
        {
            string result = "IsEmployeeFood=" + IsEmployeeFood.ToString() + ";IsEnteringOutsourceDiscountMode=" +
                IsOutsourceDiscountMode.ToString();
            result += ";IsWriteOff=" + IsPosInWriteOffMode.ToString() + ";WriteOffReason=" + WriteOffReason +
                ";OrderCreationTime=" + workingTimestampService.OrderCreationTime.Value.ToString("O");
            result += ";SkipCar=" + SkipCar.ToString();
            result += ";IsStornoProductMode=" + IsStornoProducts.ToString();
            result += ";IsDeliveryOrder=" + IsDeliveryOrder.ToString();
            result += ";IsNonFiscalPaymentMode=" + IsNonFiscalPaymentMode.ToString();
            return result;
        }

        //Команда создания нового заказа и сброса состояния остальных компонентов
        public string SetSalesStateNew(bool isEmployeeFoodMode, bool skipCar, bool isStornoProducts,
            bool isDeliveryOrder, bool isPosInWriteOffMode, string writeOffReason, bool isOutsourceDiscountMode, bool isNonFiscalPaymentMode)
        {
            string command = string.Empty;
            if ((State == OrderState.New) || (State == OrderState.Finished))
            {
                NewOrder(isEmployeeFoodMode, skipCar, isStornoProducts, isDeliveryOrder, isPosInWriteOffMode,
                    writeOffReason, isOutsourceDiscountMode, isNonFiscalPaymentMode);
                if (!isDeliveryOrder)
                {
                    command = "CreateOrder " + skipCar.ToString() + " " + PosStateString() + "\n";
                }
                else
                {
                    command = "CreateDeliveryOrder " + skipCar.ToString() + " " + PosStateString() + "\n";
                }
            }
            return command;
        }

        /// <summary>
        /// Gated on cash only. When CashPaid is zero nothing is emitted, even if card or SBP
        /// amounts are set.
        /// </summary>
        public string RemovePayments()
        {
            string command = string.Empty;
            if (CashPaid > 0)
            {
                CashPaid = 0;
                CardPaid = 0;
                SbpPaid = 0;
                command += "CreateEditSession " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + "\n";
                command += "DeleteOrderPayments " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + "\n";
                command += "StopEditSession " + InternalOrder.StopEditSessionManagerParam() + "\n";
            }
            return command;
        }

        /// <summary>
        /// Like RemovePayments, but also runs when PaymentExist is set, and clears that flag.
        /// </summary>
        public string RemoveAllPayments()
        {
            string command = string.Empty;
            if ((CashPaid > 0) || PaymentExist)
            {
                CashPaid = 0;
                CardPaid = 0;
                SbpPaid = 0;
                PaymentExist = false;
                command += "CreateEditSession " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + "\n";
                command += "DeleteOrderPayments " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + "\n";
                command += "StopEditSession " + InternalOrder.StopEditSessionManagerParam() + "\n";
            }
            return command;
        }

        /// <summary>
        /// Runs both steps of the return from subtotal. It has an effect only when State is
        /// SubTotal.
        /// </summary>
        public string SetSalesStateBack()
        {
            string command = PrepareSalesState();
            SetSalesStateAfterPrepare();

            return command;
        }

        /// <summary>
        /// Promotes only from PrepareSales, so calling it without PrepareSalesState first does
        /// nothing.
        /// </summary>
        public void SetSalesStateAfterPrepare()
        {
            if (State == OrderState.PrepareSales)
            {
                State = OrderState.Sales;
                UpdateReceiptLines(State == OrderState.Sales, false, null, ref ComboSelected, ref Selected);
            }
        }

        /// <summary>
        /// Only from SubTotal. It moves to the intermediate PrepareSales state and clears the
        /// total-screen flag on the order.
        /// </summary>
        public string PrepareSalesState()
        {
            string command = string.Empty;
            if (State == OrderState.SubTotal)
            {
                State = OrderState.PrepareSales;
                command = InternalOrder.SetOrderExternalData("ORDER_TOTAL_SCREEN", false.ToString(), false);
            }
            return command;
        }

        /// <summary>
        /// An order still in New stays New. Outsource-discount and delivery modes are moved into
        /// their Finished counterparts before being cleared. DeliveryInfo is copied first because
        /// resetting IsDeliveryOrder replaces it. IsStornoProducts is assigned directly, without
        /// the InternalOrder call SetIsStornoProduct makes.
        /// </summary>
        public void SetFinishedState()
        {
            if (State != OrderState.New)
            {
                State = OrderState.Finished;
            }
            workingTimestampService.ResetAll();
            DeletionCountHelper.Reset();
            IsEmployeeFood = false;
            IsStornoProducts = false;
            if (IsOutsourceDiscountMode)
            {
                IsOutsourceDiscountMode = false;
                FinishedOutsourceDiscount = true;
            }
            if (IsDeliveryOrder)
            {
                FinishedDeliveryOrder = true;
                FinishedDeliveryInfo = DeliveryInfo;
                IsDeliveryOrder = false;
            }
            FiscalizationType = FiscalizationType.None;
            deleting = false;
        }

        public string AddTender(int tenderValue)
        {
            // Fields are space-separated: number, Guid, amount, then the phone or email from
            // AdditionalInfo. With neither set, the line ends in a space. No newline is added.
            return "AddTender " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + " " + tenderValue.ToString() + " " + AdditionalInfo();
        }

        public string AddTenderCard(int tenderValue)
        {
            return "AddTenderCard " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + " " + tenderValue.ToString() + " " + AdditionalInfo();
        }

        public string AddTenderSbp(int tenderValue)
        {
            return "AddTenderSbp " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + " " + tenderValue.ToString() + " " + AdditionalInfo();
        }

        public string AddWriteOffTender()
        {
            return "AddWriteOffTender " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid;
        }

        public string AddNonFiscalTender(string paymentTypeName)
        {
            return "AddNonFiscalTender " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + " " + paymentTypeName;
        }

        /// <summary>
        /// An unrecognised type keeps the previous fiscalization type, which is None after NewOrder
        /// or SetFinishedState. The enum member name is written into the command.
        /// </summary>
        public string PrintFiscalReceipt(string type)
        {
            if (type == "Card")
            {
                FiscalizationType = FiscalizationType.Card;
            }
            else if (type == "Sbp")
            {
                FiscalizationType = FiscalizationType.Sbp;
            }
            else if (type == "Cash")
            {
                FiscalizationType = FiscalizationType.Cash;
            }
            return "PrintFiscalReceipt " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + " " + FiscalizationType.ToString() + " " + AdditionalInfo();
        }

        public string PrintNonFiscalReceipt()
        {
            // Uses whatever fiscalization type was last set and does not change it.
            return "PrintNonFiscalReceipt " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + " " + FiscalizationType.ToString() + " " + AdditionalInfo();
        }

        public string CreateEmptyKitchenOrder()
        {
            return "CreateEmptyKitchenOrder " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + "\n";
        }

        public string UnprocessPayment()
        {
            string command = string.Empty;
            // No newline is added, unlike the edit-session commands.
            command += "UnprocessPayment " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid;
            return command;
        }

        //информация об номере телефона или email для добавления в чек в формате строки доставки (пустая строка или номер или email)
        private string AdditionalInfo()
        {
            // The phone wins over email when both are set. Leading whitespace is trimmed.
            string additionalReceiptInfo = string.Empty;
            if (!string.IsNullOrEmpty(Phone) || !string.IsNullOrEmpty(Email))
            {
                additionalReceiptInfo = (string.IsNullOrEmpty(Phone) ? Email : Phone).TrimStart();
            }
            return additionalReceiptInfo;
        }

        //Устанавливает дополнительную информацию в заказ (телефон, email), возвращает скрипт, с которым переходим в экран ввода
        //0 - телефон (может быть пустым), 1 - email(может быть пустым)
        public int SetAdditionalInfo(string userAction, out string command)
        {
            // Expects "x|type|value". Fewer than three parts throws, and a non-numeric type fails
            // int.Parse. Type 0 means phone and any other value means email. The result is 0 on
            // success, or type + 1 when the value fails validation (1 for a bad phone, 2 for a bad
            // email). It is 3 when the value is empty and nothing was stored.
            string[] parameters = userAction.Split('|');
            int receiptType = int.Parse(parameters[1]);
            string value = parameters[2];
            command = string.Empty;
            if (!string.IsNullOrEmpty(value))
            {
                // Проверяем переданное значение  
                if (receiptType == 0)
                {
                    // Brackets, hyphens and spaces are removed before matching. For example "+1
                    // (234) 567-89-01" becomes "+12345678901", an optional '+' followed by exactly
                    // 11 digits.
                    value = value.Replace('(', ' ').Replace(')', ' ').Replace('-', ' ').Replace(" ", "");
                    Regex phoneFormat = new Regex(@"^\+?\d{11}$", RegexOptions.Singleline, TimeSpan.FromMinutes(5));
                    if (phoneFormat.IsMatch(value))
                    {
                        string newPhone = phoneFormat.Match(value).Value;
                        // An external-data command is emitted only when the value really changed.
                        // An unchanged value still returns 0.
                        if (newPhone != Phone)
                        {
                            Phone = newPhone;
                            command = InternalOrder.SetOrderExternalData("ReceiptPhone", Phone);
                        }
                        return 0; //телефон записан без ошибок, возвращаем нули, значит меняем экран на что-то другое.
                    }
                }
                else
                {
                    // The lookaheads limit the whole address to 6 through 64 characters. The
                    // pattern then needs local@domain. with a final part of 2 to 6 letters or
                    // dots.
                    Regex emailFormat = new Regex(@"(?=.{6,})(?!.{65})^(([a-zA-Z0-9_\.-]+)@([a-zA-Z0-9_\.-]+)\.([a-zA-Z\.]{2,6}))$",
                        RegexOptions.Singleline, TimeSpan.FromMinutes(5));
                    if (emailFormat.IsMatch(value))
                    {
                        string newEmail = emailFormat.Match(value).Value;
                        if (newEmail != Email)
                        {
                            Email = newEmail;
                            command = InternalOrder.SetOrderExternalData("ReceiptEmail", Email);
                        }
                        return 0; //email записан без ошибок, возвращаем нули, значит меняем экран на что-то другое.
                    }
                }
                receiptType++;//в противном случае добавляем 1, для появления текста об ошибки на странице выбора телефона или почты.
            }
            else
            {
                // An empty value with a stored phone, or for type 1 a stored email, clears it and
                // returns 0. With nothing stored, or any other type, it returns 3.
                if ((receiptType == 0) && (!string.IsNullOrEmpty(Phone)))
                //пользователь попытался выбрать нажатием кнопки "Назад" ввод телефона на сервере, телефон был записан, удаляем телефон
                {
                    if (!string.IsNullOrEmpty(Phone))
                    {
                        Phone = string.Empty;
                        command = InternalOrder.SetOrderExternalData("ReceiptPhone", Phone);
                    }
                    return 0;
                }
                if ((receiptType == 1) && (!string.IsNullOrEmpty(Email)))
                //пользователь попытался выбрать нажатием кнопки "Назад" ввод почты на сервере, почта была записан, удаляем почту
                {
                    if (!string.IsNullOrEmpty(Email))
                    {
                        Email = string.Empty;
                        command = InternalOrder.SetOrderExternalData("ReceiptEmail", Email);
                    }
                    return 0;
                }
                return 3;//номер (или email) не задан, но еще не был записан, значит просто меняем экран.
            }
            return receiptType;
        }

        //есть активные промо-акции. В случае активных акций взводится флаг ожидания
        private bool IsPromoInProcess()
        {
            QrInfo info = null;
            int i = 0;
            bool result = false;
            while (i < InternalOrder.Promos.Count)
            {
                info = SearchQr(InternalOrder.Promos[i].Code);
                if ((info != null) && (info.State == QrInfo.QrState.Added) && info.Wait)
                {
                    int j = 0;
                    while (j < InternalOrder.Promos[i].PromoItems.Count &&
                        ((!info.Empty && (InternalOrder.Promos[i].PromoItems[j] != -1)) ||
                        (info.Empty && (InternalOrder.Promos[i].PromoItems[j] == -1))))
                    {
                        j++;
                    }
                    if (j < InternalOrder.Promos[i].PromoItems.Count)
                    {
                        result = true;
                    }
                    else
                    {
                        info.Wait = false;
                    }
                }
                i++;
            }
            return result;
        }

        // Добавляет информацию о промо-акции в объект
        private bool ProcessAddedPromo(QrInfo info, int promoId, int total, out string command)
        {
            bool result = false; // позиции добавлены/удалены и нужно добавить команды
            command = string.Empty;
            // Проверяем минимальную сумму
            if ((InternalOrder.Promos[promoId].MinSum == 0) || (total >= InternalOrder.Promos[promoId].MinSum))
            {
                if (!InternalOrder.Promos[promoId].IsLoyalty)
                {
                    SplitOrAddProducts(promoId, true, out string newCommand);
                    if (!string.IsNullOrEmpty(newCommand))
                    {
                        command = newCommand;
                        result = true;
                    }
                }
                info.SetInfo(InternalOrder.Promos[promoId], !InternalOrder.Promos[promoId].IsLoyalty);
            }
            // Сумма меньше минимальной
            else
            {
                info.SetInfo(InternalOrder.Promos[promoId], false);
            }
            return result;
        }

        /// <summary>
        /// Moves each promo's QR code from Adding to Added and processes it. The scan stops after
        /// the first promo that produced commands. Promos that produce none do not stop it, so
        /// several codes can become Added in one call.
        /// </summary>
        private bool IsPromoAdded(int total, out string command)
        {
            QrInfo info = null;
            int i = 0;
            bool result = false;

            command = string.Empty;

            while ((i < InternalOrder.Promos.Count) && !result)
            {
                info = SearchQr(InternalOrder.Promos[i].Code);
                if ((info != null) && (info.State == QrInfo.QrState.Adding))
                {
                    info.State = QrInfo.QrState.Added;
                    result = ProcessAddedPromo(info, i, total, out command);
                }
                i++;
            }
            return result;
        }

        /// <summary>
        /// For Added promos with no minimum sum whose first slot is still open, this tries to serve
        /// the groups by splitting existing items only. When a command results, the QR entry is set
        /// to wait for slots to fill.
        /// </summary>
        private bool IsPromoActivationPossible(out string command)
        {
            QrInfo info = null;
            int i = 0;
            bool result = false;
            command = string.Empty;
            while (i < InternalOrder.Promos.Count)
            {
                if ((InternalOrder.Promos[i].MinSum == 0) && (InternalOrder.Promos[i].PromoGroups.Count > 0) &&
                    (InternalOrder.Promos[i].PromoItems[0] == -1))
                {
                    info = SearchQr(InternalOrder.Promos[i].Code);
                    if ((info != null) && (info.State == QrInfo.QrState.Added))
                    {
                        SplitOrAddProducts(i, false, out command);
                        if (!string.IsNullOrEmpty(command))
                        {
                            result = true;
                            info.Wait = true;
                            info.Empty = false;
                        }
                    }
                }
                i++;
            }
            return result;
        }

        /// <summary>
        /// Returns the first promo with an Added code, a positive MinSum and at least one group.
        /// promoId is left at its index. When none match, promoId equals Promos.Count and info
        /// holds the last lookup, or null if no promos were scanned.
        /// </summary>
        private bool SearchPromoWithMinPrice(out int promoId, out QrInfo info)
        {
            bool result = false;
            promoId = 0;
            info = null;
            while ((promoId < InternalOrder.Promos.Count) && !result)
            {
                info = SearchQr(InternalOrder.Promos[promoId].Code);
                if ((info != null) && (info.State == QrInfo.QrState.Added) && (InternalOrder.Promos[promoId].MinSum > 0)
                     && (InternalOrder.Promos[promoId].PromoGroups.Count > 0))
                {
                    result = true;
                }
                if (!result)
                {
                    promoId++;
                }
            }
            return result;
        }

        /// <summary>
        /// Handles only the first matching promo. If its slots are open and total reaches MinSum,
        /// products are added and the code waits for them. If slots are filled, each group's promo
        /// price is swapped for the item's OriginalCost. With total 520, promo price 100 and
        /// original cost 60, the result is 480. Below a MinSum of 500 the promo items are cleared
        /// and the code waits for empty slots.
        /// </summary>
        private void CheckPromoWithMinPrice(int total, out string command)
        {
            command = string.Empty;
            if (SearchPromoWithMinPrice(out int promoId, out QrInfo info))
            {
                if (InternalOrder.Promos[promoId].PromoItems[0] == -1)
                // есть активированные акции с минимальной суммой, блюда которой не добавлялись
                {
                    if (total >= InternalOrder.Promos[promoId].MinSum)
                    {
                        SplitOrAddProducts(promoId, true, out command);
                        info.Wait = true;
                        info.Empty = false;
                    }
                }
                else // блюда добавлены, проверяем минимальную сумму
                {
                    for (int j = 0; j < InternalOrder.Promos[promoId].PromoGroups.Count; j++)
                    {
                        total = total - InternalOrder.Promos[promoId].PromoGroups[j].PromoProducts[0].Price +
                            FindItem(InternalOrder.Promos[promoId].PromoItems[j]).OriginalCost;
                    }
                    if (total < InternalOrder.Promos[promoId].MinSum)
                    {
                        command = InternalOrder.ClearPromoItemsCommand(promoId);
                        info.Wait = true;
                        info.Empty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while a promo is still waiting for its slots. Otherwise, in each call, only
        /// the first of these stages that produces a result runs: newly added codes, split-only
        /// activation, then the minimum-sum check.
        /// </summary>
        private string ProcessPromos(int total)
        {
            string command = string.Empty;

            log.Debug($"Обработка промо-акций (если они есть)");
            if (!IsPromoInProcess())
            {
                bool result = IsPromoAdded(total, out command);
                if (!result)
                {
                    result = IsPromoActivationPossible(out command);
                }
                if (!result)
                {
                    CheckPromoWithMinPrice(total, out command);
                }
            }
            else
            {
                log.Info($"Ожидание обновления промо акции.");
            }

            return command;
        }

        /// <summary>
        /// Ignores a null DTO or one whose Id does not match the current Guid, and then returns
        /// false with an empty command. Otherwise it replaces InternalOrder from the DTO, rebuilds
        /// the receipt lines and returns whether they changed. In Sales or SubTotal, with commands
        /// allowed, it may also delete an emptied order, repair a broken combo, continue combo
        /// assembly or process promos.
        /// </summary>
        public bool Load(ProductsAndCombos productsAndCombos, OrderDto orderDto, bool reloadPromo,
            bool commandAllowed, ref string chooseItemStr, ref string additionalScreen,
            out string errorMessage, out string command)
        {
            using var scope = log.DebugScopeDuration();
            log.Debug("Load order: {@OrderNumber}, ext: {@ExternalNumber}", orderDto?.OrderNumber, orderDto?.ExternalNumber);
            errorMessage = string.Empty;
            command = string.Empty;
            // The prompt text survives a reload only while a combo is being assembled.
            if (!IsMakeComboOnProcess) chooseItemStr = string.Empty;
            bool changed = false;
            if (orderDto != null)
            {
                if (orderDto.Id.ToString() == InternalOrder.Guid)
                {
                    if (orderDto.LoyaltyData != null)
                    {
                        LoyaltyPointsBalance = orderDto.LoyaltyData.LoyaltyPointsBalance;
                        CanBurnLoyaltyPoints = orderDto.LoyaltyData.CanBurnLoyaltyPoints;
                        LoyaltyPointsUsed = orderDto.LoyaltyData.LoyaltyPointsUsed;
                        LoyaltyPointsDescription = orderDto.LoyaltyData.LoyaltyPointsDescription;
                        LoyaltyPointsStatus =
                            loyaltyPointsService.GetLoyaltyPointsStatus(LoyaltyPointsBalance, CanBurnLoyaltyPoints, LoyaltyPointsUsed);

                        if (reloadPromo)
                        {
                            // Clear empties the existing list object in place, so the
                            // InternalOrder built below receives the same list with the server's
                            // promos, all marked Added.
                            QrCodes.Clear();
                            foreach (var orderPromo in orderDto.LoyaltyData.OrderPromos)
                            {
                                var qr = new QrInfo(orderPromo.QrCode);
                                qr.State = QrInfo.QrState.Added;
                                qr.SetInfo(orderPromo, false);
                                QrCodes.Add(qr);
                            }
                        }
                    }

                    InternalOrder = new InternalOrder(productsAndCombos, orderDto, log, loadedCodes, settings, QrCodes,
                        IsStornoProducts, IsDeliveryOrder, IsPosInWriteOffMode);
                    // The old type is kept so RestoreOrderTypeForStornoProducts can put it back
                    // for storno orders.
                    PreviousOrderType = OrderType;
                    OrderType = orderDto.OrderType;
                    RestoreOrderTypeForStornoProducts(orderDto);
                    changed = UpdateReceiptLines(State == OrderState.Sales, false, null, ref ComboSelected, ref Selected);

                    // Состояние заказов автомобильной кассы: производится автоматическое закрытие заказа,
                    // если не хотим видеть страницу подтвержденного заказа
                    if ((InternalOrder.AutoOrderStatus == AutoOrderStatusTypes.Saved) &&
                        !(DriveThruLogic.IsPaymentTerminal() ||
                         CounterLogic.IsPaymentTerminal() ||
                         WalkUpWindowLogic.IsPaymentTerminal() ||
                         CafeLogic.IsPaymentTerminal() ||
                         ColdKiosk.IsPaymentTerminal()))
                    {
                        SetFinishedState();
                    }

                    //можно получить новую информацию о заказе для заказа в состояние нового заказа
                    if ((State == OrderState.Sales) & commandAllowed)
                    {
                        if (!IsMakeComboOnProcess)
                        {
                            if (InternalOrder.IsAllRemoved())
                            {
                                // The deleting flag stops a second DeleteOrder command from being
                                // built while the first is still pending.
                                if (!deleting)
                                {
                                    command = DeleteOrder();
                                    additionalScreen = string.Empty;
                                }
                                else
                                {
                                    log.Debug($"Заказ в процессе удаления.");
                                }
                            }
                            else if (InternalOrder.IsComboDeleted())
                            {
                                // Compact and GetCommand are called with the print flag off, so
                                // the repair command is built without printing.
                                InternalOrder.Compact(false, ref NewComboSelected, ref NewSelected);
                                InternalOrder.GetCommand(false, out command, ref NewComboSelected, ref NewSelected);
                                errorMessage = "Возникла ошибка с комбо.\nКомбо удалено.";
                            }
                            else
                            {
                                command = ProcessPromos(InternalOrder.Total);
                            }
                        }
                        else
                        {
                            if (MakeComboStep == 0)
                            {
                                // Continues assembly at step 0 using the first forbidden-modifier
                                // list. That list must already hold an entry, which
                                // MakeComboFromSelectedDish adds. Receipt lines are rebuilt only
                                // when a command came back.
                                InternalOrder.MakeCreatedCombo(true, IsPrintNeed(), Selected, choosePositionsForbiddens[0],
                                    ref IsMakeComboOnProcess, ref MakeComboStep, ref chooseItems,
                                    ref choosePositions, ref choosePositionsForbiddens, ref chooseItemStr,
                                    ref NewComboSelected, ref NewSelected, out command);
                                if (!string.IsNullOrEmpty(command))
                                {
                                    UpdateReceiptLines(State == OrderState.Sales, false, null, ref ComboSelected, ref Selected);
                                }
                            }
                        }
                    }
                    else if ((State == OrderState.SubTotal) & commandAllowed && InternalOrder.IsAllRemoved())
                    {
                        if (!deleting)
                        {
                            command = DeleteOrder();
                            additionalScreen = string.Empty;
                        }
                        else
                        {
                            log.Debug($"Заказ в процессе удаления.");
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// When the server's POS state shows storno mode, the order type from the DTO is discarded
        /// and the type held before the reload is put back.
        /// </summary>
        private void RestoreOrderTypeForStornoProducts(OrderDto orderDto)
        {
            if (orderDto == null)
            {
                return; //Старый заказ может быть null
            }

            if (orderDto.PosState == null)
            {
                return; //Старый заказ может быть null
            }

            if (orderDto.PosState.Contains("IsStornoProductMode=True"))
            {
                OrderType = PreviousOrderType;
            }
        }

        /// <summary>
        /// Command order: pending item changes, locator removal, optional external payment
        /// deletion, then the order deletion, plus a kitchen payment time for SkipCar orders.
        /// deleting is set before the deletion line is added. The Deleted field is not set here.
        /// </summary>
        public string DeleteOrder(bool deleteExternalPayment = false)
        {
            string command;
            RemoveEmptyPromos();
            InternalOrder.GetCommand(IsPrintNeed(), out command, ref NewComboSelected, ref NewSelected);
            if (!string.IsNullOrEmpty(InternalOrder.LocatorNum))
            {
                command += DeleteLocator();
            }
            if (deleteExternalPayment)
            {
                command += InternalOrder.DeleteExternalPayment();
            }
            deleting = true;
            
            command += InternalOrder.DeleteOrder();
            if (SkipCar)
            {
                command += InternalOrder.SetKitchenOrderExternalData("PaymentTime", DateTime.Now.ToString("O"));
            }
            return command;
        }

        /// <summary>
        /// Only for a saved auto order or a mobile order that has a Guid, is not marked Deleted and
        /// is not yet fiscalized.
        /// </summary>
        public string DeletePaymentLock()
        {
            string command = string.Empty;
            if (!string.IsNullOrEmpty(InternalOrder.Guid) && !Deleted)
            {
                if (InternalOrder.AutoOrderStatus == AutoOrderStatusTypes.Saved || InternalOrder.IsMobile)
                {
                    if(!InternalOrder.IsFiscalized)
                    {
                        log.Info("internalOrder.IsFiscalized = {@IsFiscalized}", InternalOrder.IsFiscalized);
                        command = InternalOrder.DeletePaymentLock();
                    }
                }
            }
            return command;
        }

        /// <summary>
        /// Same gate as DeletePaymentLock without the fiscalization check. It sets the total-screen
        /// flag.
        /// </summary>
        public string SetTotalFlag()
        {
            string command = string.Empty;
            if (!string.IsNullOrEmpty(InternalOrder.Guid) && !Deleted)
            {
                if ((InternalOrder.AutoOrderStatus == AutoOrderStatusTypes.Saved) || InternalOrder.IsMobile)
                {
                    command = InternalOrder.SetOrderExternalData("ORDER_TOTAL_SCREEN", true.ToString(), false);
                }
            }
            return command;
        }

        /// <summary>
        /// Checks only the order kind. There is no Guid or Deleted check, unlike the two methods
        /// above.
        /// </summary>
        public string AddPaymentLock(string cashNumber)
        {
            string command = string.Empty;
            if ((InternalOrder.AutoOrderStatus == AutoOrderStatusTypes.Saved) || InternalOrder.IsMobile)
            {
                command = InternalOrder.CheckIfOpenPossible(cashNumber);
            }
            return command;
        }

        //Возвращает, есть ли хоть один модификтаор с возможностью выбора
        private bool IsModificatorExistList(List<InternalModificator> lst)
        {
            bool result = false;
            foreach (InternalModificator mdfk in lst)
            {
                if (mdfk.MinimumAmount != mdfk.MaximumAmount)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        //Есть ли в блюде (Items, Other) модификтаор с возможностью выбора (>=1)
        private bool IsModificatorExist(InternalItem itm)
        {
            bool result = IsModificatorExistList(itm.Components);
            for (int i = 0; i < 3 && !result; i++)
            {
                result = IsModificatorExistList(itm.Other[i]);
            }
            return result;
        }

        //Сохраняет модификаторы для выбранного пункта (Items, Other). Получает все модификаторы с минимальным и максимальным числом,
        //количество выбранных модификаторов (изначально они не выбраны) передает строчкой
        public void SaveCurrentModificators(InternalItem itm, bool create, ref InternalItem currentModificators,
            out string modificatorsDto)
        {
            if ((currentModificators == null) || (currentModificators.Article != itm.Article) || create)
            {
                currentModificators = new InternalItem(itm);
                currentModificators.SetInitialAmount();
                currentOrderId = InternalOrder.OrderNum;
                currentModificatorsItemPos = Selected;
                currentModificatorsComboPos = ComboSelected;
            }
            else
            {
                currentModificators.CopyAmounts(itm);
            }
            modificatorsDto =
                XmlSerializerHelper.Serialize<InternalItem>(currentModificators);
        }

        //Получает имя для выбора комбо
        private string GetComboChooseName(string productName, string productSize, string comboSize)
        {
            // Appends a product-size suffix and then a combo-size suffix, each chosen by comparing
            // with the configured small, middle and big sizes. A product size matching none of
            // them still adds a space. A combo size matching none adds nothing.
            string result = productName;
            if (!string.IsNullOrEmpty(productSize))
            {
                result += " ";
                if (productSize == settings.Size.Small)
                {
                    result += "МАЛ";
                }
                else if (productSize == settings.Size.Middle)
                {
                    result += "СР";
                }
                else if (productSize == settings.Size.Big)
                {
                    result += "БОЛ";
                }
            }
            if (comboSize == settings.Size.Small)
            {
                result += " МКОМБО";
            }
            else if (comboSize == settings.Size.Middle)
            {
                result += " СКОМБО";
            }
            else if (comboSize == settings.Size.Big)
            {
                result += " БКОМБО";
            }
            return result;
        }

        //Получает имена, необходимые для экрана выбора приправы
        private string GetChooseSauceNames(InternalItem itm)
        {
            // All sauce names joined by commas without spaces. Unlike GetComboSauces, it does not
            // filter on MaximumAmount.
            string chooseNames = string.Empty;
            foreach (InternalModificator sauce in itm.Sauces)
            {
                if (!string.IsNullOrEmpty(chooseNames))
                {
                    chooseNames += ",";
                }
                chooseNames += sauce.Name;
            }
            return chooseNames;
        }

        //Получает модификаторы для выбранного одингого пункта
        private void GetModificatorsForItem(InternalItem itm, out string screen, out List<string> modificatorsDto, bool isSelectCommand = false)
        {
            screen = "БезМодификатор";
            string tmp;
            bool orderOrSelectionChanged = (currentOrderId != InternalOrder.OrderNum) || (currentModificatorsItemPos !=
                Selected) || (currentModificatorsComboPos != ComboSelected);
            //Если увеличился размер пункта, то модификаторы необходимо запомнить (бывают случаи, когда один модификатор является бесплатным для одного
            //      размера пункта и платным для другого)
            if (itm.Size != itm.InitialSize)
            {
                orderOrSelectionChanged = true;
                itm.InitialSize = itm.Size;
            }
            modificatorsDto = new List<string>();
            InternalItem current = null;
            if (currentModificators.Count == 1)
            {
                current = currentModificators[0];
            }
            SaveCurrentModificators(itm, orderOrSelectionChanged, ref current, out tmp);
            modificatorsDto.Add(tmp);
            if (currentModificators.Count == 1)
            {
                currentModificators[0] = current;
            }
            else
            {
                currentModificators.Add(current);
            }

            // A select command on an item with no component chosen switches to the
            // additional-modifier screen.
            if (isSelectCommand && !InternalItemExtensions.IsAnyComponentSelected(current)) {
                screen = "ДопМодификатор";
            }
        }

        //Устанавливает экран соусы или модификаторы пункта, выбранного пользователем и необходимый размер окна
        private void GetSauceOrModificatorsForItem(out string screen, out string chooseNames,
            out List<string> modificatorsDto, bool isSelectCommand = false)
        {
            screen = string.Empty;
            chooseNames = string.Empty;
            modificatorsDto = new List<string>();

            string tmp;
            InternalItem itm = FindItem(Selected);
            if (itm.CurrentSauces < itm.MaxSauces)
            {
                screen = "Выбор";
                chooseNames = GetChooseSauceNames(itm);
            }
            else if (!string.IsNullOrEmpty(itm.Size) || itm.PackageTray != PackageTrayType.None || IsModificatorExist(itm))
            {
                if (!IsModificatorScreenClosed)
                {
                    GetModificatorsForItem(itm, out screen, out modificatorsDto, isSelectCommand);
                }
            }

            // An item that takes any sauces always gets a fresh snapshot. That replaces any DTO
            // made by the modifier branch above.
            if (itm.MaxSauces > 0)
            {
                modificatorsDto = new List<string>();
                InternalItem current = null;
                if (currentModificators.Count == 1)
                {
                    current = currentModificators[0];
                }
                SaveCurrentModificators(itm, true, ref current, out tmp);
                modificatorsDto.Add(tmp);
                if (currentModificators.Count == 1)
                {
                    currentModificators[0] = current;
                }
                else
                {
                    currentModificators.Add(current);
                }
            }
        }

        //Устанавливает задаваемый вопрос для комбо в строку, переданную параметром (все задаваемые вопросы по группе,
        //      если есть несколько вариантов)
        private string GetChooseStepProductNames(InternalComboItem comboItm, List<int> groupsNumbers, string comboSize, int step)
        {
            string chooseNames = string.Empty;
            for (int i = 0; i < comboItm.ComboGroups[groupsNumbers[step]].Products.Count; i++)
            {
                ComboProductDto comboProduct = comboItm.ComboGroups[groupsNumbers[step]].Products[i];
                for (int j = 0; j < comboProduct.SizeMap.Count; j++)
                {
                    if ((comboProduct.SizeMap[j].ComboSize == null) || (comboProduct.SizeMap[j].ComboSize == comboSize))
                    {
                        if (!string.IsNullOrEmpty(chooseNames))
                        {
                            chooseNames += ",";
                        }
                        chooseNames += GetComboChooseName(comboProduct.Name, comboProduct.SizeMap[j].ProductSize, comboSize);
                    }
                }
            }
            return chooseNames;
        }

        // Формирует для выбранного комбо либо экран выбора соусов, либо экран выбранных соусов (выбранные соусы передаются для
        // отображения внизу экрана)
        private bool GetComboSauces(InternalComboItem comboItm, List<int> groupsNumbers, out string screen, out string chooseNames)
        {
            bool icremented = true;
            int i = 0;
            screen = string.Empty;
            chooseNames = string.Empty;
            while ((i < groupsNumbers.Count) && ((comboItm.ComboItems[groupsNumbers[i]] == -1) || (FindItem(comboItm.ComboItems[groupsNumbers[i]]).CurrentSauces == FindItem(comboItm.ComboItems[groupsNumbers[i]]).MaxSauces)))
            {
                i++;
            }
            if (i < groupsNumbers.Count)
            {
                screen = "Выбор";
                foreach (InternalModificator modif in FindItem(comboItm.ComboItems[groupsNumbers[i]]).Sauces)
                {
                    if (modif.MaximumAmount > 0)
                    {
                        if (!string.IsNullOrEmpty(chooseNames))
                        {
                            chooseNames += ",";
                        }
                        chooseNames += modif.Name;
                    }
                }
                log.Info("Выбор: {@ChooseNames}", chooseNames);
                icremented = false;
            }
            return icremented;
        }

        //Возвращает true, если в шаге комбо первая позиция была заполнено до конца
        private bool IsComboStepFilled(InternalComboItem comboItm, List<int> groupsNumbers, int step)
        {
            return (comboItm.ComboItems[groupsNumbers[step]] == -1) || (FindItem(comboItm.ComboItems[groupsNumbers[step]]).CurrentChoose ==
                FindItem(comboItm.ComboItems[groupsNumbers[step]]).MaxChoose);
        }

        /// <summary>
        /// The same order-or-selection test that GetModificatorsForItem performs inline.
        /// </summary>
        private bool IsOrderOrSelectionChanged()
        {
            return (currentOrderId != InternalOrder.OrderNum) || (currentModificatorsItemPos !=
                Selected) || (currentModificatorsComboPos != ComboSelected);
        }

        //Добавляет в modificatorsDto то, что пользователь заранее выбрал в модификаторах для блюд комбо
        private void FillComboStepModificators(InternalComboItem comboItm, out List<string> modificatorsDto,
            out bool mainDishOfComboHasComponents)
        {
            modificatorsDto = new List<string>();
            mainDishOfComboHasComponents = false;
            string tmp;
            foreach (int i in comboItm.GetGroups(GetOldComboSize(comboItm)))
            {
                if (comboItm.ComboItems[i] != -1)
                {
                    InternalItem current = null;
                    if (currentModificators.Count > i)
                    {
                        current = currentModificators[i];
                    }
                    SaveCurrentModificators(FindItem(comboItm.ComboItems[i]), IsOrderOrSelectionChanged(), ref current, out tmp);
                    modificatorsDto.Add(tmp);
                    if (currentModificators.Count > i)
                    {
                        currentModificators[i] = current;
                    }
                    else
                    {
                        currentModificators.Add(current);
                    }

                    //если у первой позиции комбо есть составляющие, отмечаем это для выбора экрана модификаторов
                    if (i == 0 && current != null)
                    {
                        mainDishOfComboHasComponents = current.Components.Any();
                    }
                }
            }
        }

        /// <summary>
        /// Defaults to the "Выбор" screen when there are names to offer. A combo-specific step
        /// screen, or the named sub-screen, replaces screen and names only when its generator
        /// returns text.
        /// </summary>
        private void GetComboStepChoosesOrScreen(InternalComboItem comboItm, string comboSize, List<int> groupsNumbers, int stepId,
            bool isAdditionalSubScreen, string subScreenName, out string screen, out string chooseNames, out List<string> modificatorsDto)
        {
            screen = string.Empty;
            modificatorsDto = new List<string>();
            chooseNames = GetChooseStepProductNames(comboItm, groupsNumbers, comboSize, stepId);
            if (!string.IsNullOrWhiteSpace(chooseNames))
            {
                screen = "Выбор";
            }

            string name;
            if (!isAdditionalSubScreen)
            {
                if (comboSteps.SearchStepName(comboItm.Code, comboSize, stepId, out name))
                {
                    string generatedChooseNames = comboSteps.GenerateStepScreen(name, chooseNames);
                    if (!string.IsNullOrEmpty(generatedChooseNames))
                    {
                        screen = name;
                        chooseNames = generatedChooseNames;
                    }
                }
            }
            else
            {
                string generatedChooseNames = comboSteps.GenerateStepSubScreen(subScreenName, chooseNames);
                if (!string.IsNullOrEmpty(generatedChooseNames))
                {
                    screen = subScreenName;
                    chooseNames = generatedChooseNames;
                }
            }
        }

        //Устанавливает экран соусы или модификаторы составного блюда (комбо), выбранного пользователем и необходимый размер окна
        private void GetSauceOrModificatorsForCombo(out string screen, out string chooseNames,
            out List<string> modificatorsDto, bool isAdditionalSubScreen, string subScreenName)
        {
            bool mainDishOfComboHasComponents;
            bool isGenerateComboChooseScreen = false;
            screen = string.Empty;
            chooseNames = string.Empty;
            InternalComboItem comboItm = FindCombo(ComboSelected);
            string comboSize = GetComboSize(comboItm);
            List<int> groupsNumbers = comboItm.GetGroups(GetOldComboSize(comboItm));

            int k = 1;
            while (k < groupsNumbers.Count && IsComboStepFilled(comboItm, groupsNumbers, k))
            {
                k++;
            }
            if (k < groupsNumbers.Count)
            {
                GetComboStepChoosesOrScreen(comboItm, comboSize, groupsNumbers, k, isAdditionalSubScreen,
                    subScreenName, out screen, out chooseNames, out modificatorsDto);
            }
            else
            {
                isGenerateComboChooseScreen = GetComboSauces(comboItm, groupsNumbers, out screen, out chooseNames);
            }
            FillComboStepModificators(comboItm, out modificatorsDto, out mainDishOfComboHasComponents);
            if ((isGenerateComboChooseScreen || mainDishOfComboHasComponents) && !IsModificatorScreenClosed)
            {
                screen = "БезМодификатор";
            }
        }

        //Получает список DTO представлений всех активных qr кодов, что есть в заказе
        private void GetPromoDtos(out List<string> promoDto)
        {
            promoDto = new List<string>();
            if ((State == OrderState.Sales) || (State == OrderState.SubTotal))
            {
                for (int i = 0; i < QrCodes.Count; i++)
                {
                    if (QrCodes[i].State == QrInfo.QrState.Added)
                    {
                        promoDto.Add(XmlSerializerHelper.Serialize<QrInfo>(QrCodes[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Decides the screen for the current selection. The modifier cache is dropped when the
        /// selected item or combo changed. Promo DTOs are filled in Sales and SubTotal. The item or
        /// combo screen is worked out only in Sales, with an item selection taking priority.
        /// </summary>
        public void GetSauceOrModificators(out string screen, out string chooseNames,
            out List<string> modificatorsDto, out List<string> promoDto, bool isSelectCommand = false,
            bool isAdditionalSubScreen = false, string subScreenName = null)
        {
            log.TraceMethodStart($"{nameof(GetSauceOrModificators)}");

            screen = string.Empty;
            chooseNames = string.Empty;
            modificatorsDto = new List<string>();

            if ((currentModificatorsItemPos != Selected) || (currentModificatorsComboPos != ComboSelected))
            {
                currentModificators = new List<InternalItem>();
                currentModificatorsItemPos = Selected;
                currentModificatorsComboPos = ComboSelected;
            }

            GetPromoDtos(out promoDto);
            if (State == OrderState.Sales)
            {
                if (Selected != -1)
                {
                    if (!IsDeleted(Selected))
                    {
                        GetSauceOrModificatorsForItem(out screen, out chooseNames, out modificatorsDto, isSelectCommand);
                    }
                }
                else if (ComboSelected != -1)
                {
                    if (!(IsComboDeleted(ComboSelected)))
                    {
                        GetSauceOrModificatorsForCombo(out screen, out chooseNames, out modificatorsDto,
                            isAdditionalSubScreen, subScreenName);
                    }
                }
            }

            log.TraceArgument(nameof(screen), screen, nameof(GetSauceOrModificators));
            log.TraceArgument(nameof(chooseNames), chooseNames, nameof(GetSauceOrModificators));

            log.TraceMethodEnd($"{nameof(GetSauceOrModificators)}");
        }

        /// <summary>
        /// Only in Sales. Item sauces are cleared directly. A combo must have at least one part
        /// chosen, or an error text is returned and no command.
        /// </summary>
        public string ClearSauces(int multiplier, int selectedSauce, out string errorMsg)
        {
            string command = string.Empty;
            errorMsg = string.Empty;
            if (State == OrderState.Sales)
            {
                NewSelected = Selected;
                NewComboSelected = ComboSelected;
                if (Selected != -1)
                {
                    if (!IsDeleted(Selected))
                    {
                        NewSelected = Selected;
                        InternalOrder.ClearSauces(IsPrintNeed(), Selected, multiplier, selectedSauce, out command,
                            ref NewComboSelected, ref NewSelected);
                    }
                }
                else if (ComboSelected != -1)
                {
                    if (!IsComboDeleted(ComboSelected))
                    {
                        if (InternalOrder.IsSomeComboItemChoosed(ComboSelected))
                        {
                            InternalOrder.ClearComboItemOrSauces(IsPrintNeed(), ComboSelected, multiplier, selectedSauce,
                                out command, ref NewComboSelected, ref NewSelected);
                        }
                        else
                        {
                            command = string.Empty;
                            errorMsg = "Комбо не собрано. Очистка невозможна.";
                        }
                    }
                }
            }
            return command;
        }

        /// <summary>
        /// Returns the commands that release the promo's dishes and delete its QR code; the QR code
        /// is set to Deleted.
        /// </summary>
        public string ClearPromo(int promoNum)
        {
            string command = string.Empty;
            if (State == OrderState.Sales)
            {
                // GetPromoId maps the promo number to an index. An index not below Promos.Count is
                // treated as not found, and nothing is done.
                int promoId = InternalOrder.GetPromoId(promoNum);
                if (promoId < InternalOrder.Promos.Count)
                {
                    InternalOrder.ClearPromo(IsPrintNeed(), promoId, out _,
                        out command, ref NewComboSelected, ref NewSelected);
                    // The promo's code is read after ClearPromo, and its QR entry is set to
                    // Deleted.
                    QrInfo info = SearchQr(InternalOrder.Promos[promoId].Code);
                    if (info != null)
                    {
                        info.State = QrInfo.QrState.Deleted;
                    }
                }
            }
            return command;
        }

        /// <summary>
        /// Only in Sales with a live item selected. A promo item's link is replaced or removed
        /// before the size changes. The return value reports whether that cancelled the promo.
        /// </summary>
        public bool ChangeSize(string sizeType, out string command)
        {
            bool promoItemReplaced = false; //получается true, если сменой размера блюда была отменена промо-акция
            command = string.Empty;
            if (State == OrderState.Sales)
            {
                if (Selected != -1)
                {
                    if (!IsDeleted(Selected))
                    {
                        int promoItemId = InternalOrder.GetPromoItemId(Selected);
                        if (promoItemId != -1)
                        {
                            promoItemReplaced = InternalOrder.ReplacePromoItemOrRemove(promoItemId, Selected);
                        }
                        InternalOrder.ChangeSize(IsPrintNeed(), Selected, sizeType, out command,
                            ref NewComboSelected, ref NewSelected);
                    }
                }
            }
            return promoItemReplaced;
        }

        /// <summary>
        /// Uses the pending selection. For combos, selectedItem is the index of the part inside the
        /// combo.
        /// </summary>
        public string ClearGrill(int selectedItem)
        {
            string command = string.Empty;
            if (Selected != -1)
            {
                if (!IsDeleted(Selected))
                {
                    InternalOrder.ClearGrill(IsPrintNeed(), Selected, out command,
                        ref NewComboSelected, ref NewSelected);
                }
            }
            else if (ComboSelected != -1)
            {
                if (!IsComboDeleted(ComboSelected))
                {
                    InternalOrder.ClearComboGrill(IsPrintNeed(), ComboSelected, selectedItem, out command,
                        ref NewComboSelected, ref NewSelected);
                }
            }
            return command;
        }

        /// <summary>
        /// Needs the modifier cache: slot 0 for an item, slot selectedItem for a combo part. It
        /// updates Selected and ComboSelected directly, not the pending values.
        /// </summary>
        public string CancelGrill(int selectedItem)
        {
            string command = string.Empty;
            if (Selected != -1)
            {
                if (!IsDeleted(Selected))
                {
                    InternalOrder.CancelGrill(IsPrintNeed(), Selected, currentModificators[0], out command,
                        ref ComboSelected, ref Selected);
                }
            }
            else if (ComboSelected != -1)
            {
                if (!IsComboDeleted(ComboSelected))
                {
                    InternalOrder.CancelComboGrill(IsPrintNeed(), ComboSelected, selectedItem,
                        currentModificators[selectedItem], out command,
                        ref ComboSelected, ref Selected);
                }
            }
            return command;
        }

        /// <summary>
        /// Gives 0 when nothing live is selected.
        /// </summary>
        public int GetAmount()
        {
            int amount = 0;
            if (Selected != -1)
            {
                if (!IsDeleted(Selected))
                {
                    amount = InternalOrder.GetItem(Selected).Amount;
                }
            }
            else if (ComboSelected != -1)
            {
                if (!IsComboDeleted(ComboSelected))
                {
                    amount = InternalOrder.FindCombo(ComboSelected).Amount;
                }
            }
            return amount;
        }

        /// <summary>
        /// Starts a fresh cache. A combo gets one entry per assigned part in ComboItems order, and
        /// unassigned parts are skipped without leaving a gap.
        /// </summary>
        public void SaveCurrentItemsModificators(out List<string> modificatorsDto)
        {
            modificatorsDto = new List<string>();
            currentModificators = new List<InternalItem>();
            if (Selected != -1)
            {
                if (!IsDeleted(Selected))
                {
                    string tmp = string.Empty;
                    InternalItem current = null;
                    SaveCurrentModificators(InternalOrder.GetItem(Selected), true, ref current, out tmp);
                    modificatorsDto.Add(tmp);
                    currentModificators.Add(current);
                }
            }
            else if (ComboSelected != -1)
            {
                if (!IsComboDeleted(ComboSelected))
                {
                    InternalComboItem comboItm = FindCombo(ComboSelected);
                    for (int j = 0; j < comboItm.ComboItems.Count; j++)
                    {
                        if (comboItm.ComboItems[j] != -1)
                        {
                            string tmp = string.Empty;
                            InternalItem current = null;
                            SaveCurrentModificators(InternalOrder.GetItem(comboItm.ComboItems[j]), true, ref current, out tmp);
                            modificatorsDto.Add(tmp);
                            currentModificators.Add(current);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The pending selection becomes current before printing. InternalOrder.Print may then move
        /// NewSelected again. It returns the print file name ending in a newline, or an empty
        /// string.
        /// </summary>
        public string Print(out int printingCount)
        {
            string printFileName = string.Empty;
            Selected = NewSelected;
            ComboSelected = NewComboSelected;
            printingCount = InternalOrder.Print(ref NewSelected, out printFileName);
            if (!string.IsNullOrWhiteSpace(printFileName))
            {
                printFileName += "\n";
            }
            return printFileName;
        }

        /// <summary>
        /// A selected live item tries to start a combo from that dish. A selected combo may switch
        /// between middle and big. Asking for middle turns a big combo into middle, and any other
        /// request turns a middle combo into big, provided the target size is available. Small
        /// combos always give an error, and other combos are left unchanged with no error.
        /// </summary>
        public void ProcessMakeComboButton(string comboSizeName, ComboDto[] combos, out string error, out string command)
        {
            error = string.Empty;
            command = string.Empty;
            if ((Selected != -1) && !IsDeleted(Selected))
            {
                TryMakePossibleComboByDish(comboSizeName, combos, out error, out command);
            }
            else if (ComboSelected != -1)
            {
                if (!IsComboDeleted(ComboSelected))
                {
                    if (!InternalOrder.IsComboSize(ComboSelected, settings.Size.Small))
                    {
                        bool created = (comboSizeName == settings.Size.Middle);
                        if ((created && InternalOrder.IsComboSize(ComboSelected, settings.Size.Big)) ||
                            (!created && InternalOrder.IsComboSize(ComboSelected, settings.Size.Middle)))
                        {
                            string comboCode = FindCombo(ComboSelected).Code;
                            string newComboSize;
                            if (created)
                            {
                                newComboSize = settings.Size.Middle;
                            }
                            else
                            {
                                newComboSize = settings.Size.Big;
                            }
                            if (IsComboAvailable(comboCode, newComboSize))
                            {
                                InternalOrder.ChangeCombo(IsPrintNeed(), ComboSelected, created, ref NewComboSelected,
                                    ref NewSelected, out command);
                            }
                            else
                            {
                                error = InternalMessage.CannotAssembleCombo;
                            }
                        }
                    }
                    else
                    {
                        error = InternalMessage.ComboCreationNotAvailableForThisDish;
                    }
                }
            }
        }

        // При собирании этого комбо будет выбрано это блюдо.
        // Ищется первое комбо, у которого первым блюдом первой группы является выбранное блюдо нужного размера
        //   и выбранное блюдо не содержит запрещённых для этого комбо модификаторов.
        // Если такое комбо найдено, собираем комбо из выбранного блюда.
        private void TryMakePossibleComboByDish(string comboSizeName, ComboDto[] comboList, out string error, out string command)
        {
            bool combination = false;
            ComboDto matchingCombo = null;

            error = string.Empty;
            command = string.Empty;

            InternalItem selectedItem = FindItem(Selected);

            if ((Selected != -1) && !IsDeleted(Selected) && !selectedItem.Hidden && !selectedItem.IsDiscountApplied)
            {
                int i = 0;
                while ((i < comboList.Length) && !combination)
                {
                    if ((comboList[i].VariableGroups.Count > 0) && (comboList[i].VariableGroups[0].Products.Count > 0))
                    {
                        ComboProductDto comboProduct = comboList[i].VariableGroups[0].Products[0];

                        if (comboProduct.Number == selectedItem.Article &&
                            comboProduct.SizeMap.Any(ax => ax.ComboSize == comboSizeName))
                        {
                            string [] forbidden = comboProduct.ForbiddenModifiersCodes;
                            combination = !selectedItem.ContainsAnyModifier(forbidden);
                            matchingCombo = comboList[i];
                        }
                    }
                    if (!combination)
                    {
                        i++;
                    }
                }
            }
            if (combination)
            {
                MakeComboFromSelectedDish(matchingCombo, comboSizeName, out error, out command);
            }
            else
            {
                error = InternalMessage.ComboCreationNotAvailableForThisDish;
            }
        }

        //Запускает процедуру сбора комбо из указанного блюда
        public void MakeComboFromSelectedDish(ComboDto comboDto, string comboSizeName, out string error, out string command)
        {
            error = string.Empty;
            command = string.Empty;
            if ((Selected != -1) && !IsDeleted(Selected))
            {
                int itemPos = Selected;
                Selected = -1;
                ComboSelected = InternalOrder.Combos.Count;
                bool isPrintNeed = IsPrintNeed();
                if (InternalOrder.AddNewInternalCombo(isPrintNeed, comboDto.Code, 1, comboSizeName, false, out command,
                    ref ComboSelected, ref Selected))
                {
                    List<string> chooseItemsLoc = new List<string>();
                    List<int> choosePositionsLoc = new List<int>();
                    string chooseItemStr = string.Empty;
                    List<string[]> choosePositionsForbiddensLoc = new List<string[]>();

                    IsMakeComboOnProcess = true;
                    MakeComboStep = 0;
                    InternalOrder.SelectItemsForComboStep(InternalOrder.Combos[InternalOrder.Combos.Count - 1], 0,
                        ref chooseItemsLoc, ref choosePositionsLoc, ref choosePositionsForbiddensLoc);
                    InternalOrder.MakeCreatedCombo(false, isPrintNeed, itemPos, choosePositionsForbiddensLoc[0],
                        ref IsMakeComboOnProcess, ref MakeComboStep, ref chooseItemsLoc, ref choosePositionsLoc,
                        ref choosePositionsForbiddensLoc, ref chooseItemStr, ref ComboSelected, ref Selected,
                        out command);

                    IsMakeComboOnProcess = true;
                    MakeComboStep = 0;
                    NewComboSelected = ComboSelected;
                    NewSelected = Selected;
                    choosePositionsForbiddens.Add(comboDto.VariableGroups[0].Products[0].ForbiddenModifiersCodes);
                }
                else
                {
                    error = InternalMessage.ComboCreationNotAvailableForThisDish;
                }
            }
            else
            {
                error = InternalMessage.ComboCreationNotAvailableForThisDish;
            }
        }

        /// <summary>
        /// chooseItemNum indexes choosePositions and choosePositionsForbiddens together. A returned
        /// command triggers a receipt rebuild. Otherwise the pending selection is synced to the
        /// current one.
        /// </summary>
        public string AddItemToCreatedCombo(int chooseItemNum, ref string chooseItemStr)
        {
            chooseItemStr = string.Empty;
            string command;
            InternalOrder.MakeCreatedCombo(true, IsPrintNeed(), choosePositions[chooseItemNum],
                choosePositionsForbiddens[chooseItemNum], ref IsMakeComboOnProcess, ref MakeComboStep, ref chooseItems,
                ref choosePositions, ref choosePositionsForbiddens, ref chooseItemStr, ref ComboSelected, ref Selected,
                out command);
            if (!string.IsNullOrEmpty(command))
            {
                UpdateReceiptLines(State == OrderState.Sales, false, null, ref ComboSelected, ref Selected);
            }
            else
            {
                NewComboSelected = ComboSelected;
                NewSelected = Selected;
            }
            return command;
        }

        /// <summary>
        /// Passes position -1 and an empty forbidden list to skip the current step. The follow-up
        /// is the same as in AddItemToCreatedCombo.
        /// </summary>
        public string SkipItemToCreatedCombo(ref string chooseItemStr)
        {
            chooseItemStr = string.Empty;
            string command;
            InternalOrder.MakeCreatedCombo(true, IsPrintNeed(), -1, Array.Empty<string>(), ref IsMakeComboOnProcess,
                ref MakeComboStep, ref chooseItems, ref choosePositions, ref choosePositionsForbiddens, ref chooseItemStr,
                ref ComboSelected, ref Selected, out command);
            if (!string.IsNullOrEmpty(command))
            {
                UpdateReceiptLines(State == OrderState.Sales, false, null, ref ComboSelected, ref Selected);
            }
            else
            {
                NewComboSelected = ComboSelected;
                NewSelected = Selected;
            }
            return command;
        }

        /// <summary>
        /// Photos are matched to orders by the same index. It gives an empty string when the Guid
        /// is not found or the photo list is shorter than that index.
        /// </summary>
        public string FindPhoto()
        {
            string photo = string.Empty;
            int i = 0;
            while ((i < DriveThruScreen.orders.Count) && (InternalOrder.Guid != DriveThruScreen.orders[i].Id.ToString()))
            {
                i++;
            }
            if ((i < DriveThruScreen.orders.Count) && (i < DriveThruScreen.photos.Count))
            {
                photo = DriveThruScreen.photos[i];
            }
            return photo;
        }

        public bool IsMobile()
        {
            return InternalOrder.IsMobile;
        }

        /// <summary>
        /// Printing is requested only for non-mobile, non-storno orders that are on fly. Nearly
        /// every InternalOrder edit call above receives this value.
        /// </summary>
        public bool IsPrintNeed()
        {
            return !IsMobile() && !IsStornoProducts && IsOnFly();
        }

        // Для драйв тру, если флаг "заказ закрыт" не установлен то выполнить
        public string PayExternalOrder()
        {
            return "PayExternalOrder " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + "\n";
        }

        public string ForceCloseOrder()
        {
            return "ForceCloseOrder " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + "\n";
        }

        /// <summary>
        /// The operator name is added as the last token, and the line is wrapped in an edit
        /// session.
        /// </summary>
        public string SetDeliveryOperator(string deliveryOperatorName)
        {
            string command = string.Empty;
            command += string.Format("{0} {1} {2} {3} \n", "SetDeliveryOperator", InternalOrder.OrderNum, InternalOrder.Guid, deliveryOperatorName);
            command = "CreateEditSession " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + "\n" +
                command + "StopEditSession " + InternalOrder.StopEditSessionManagerParam() + "\n";
            return command;
        }

        public string ChangeDeliveryOrderExternalNumber(string deliveryExternalNumber)
        {
            string command = string.Empty;
            command += string.Format("{0} {1} {2} {3} \n", "ChangeDeliveryOrderExternalNumber", InternalOrder.OrderNum, InternalOrder.Guid,
                deliveryExternalNumber);

            command = "CreateEditSession " + InternalOrder.OrderNum.ToString() + " " + InternalOrder.Guid + "\n" +
                command + "StopEditSession " + InternalOrder.StopEditSessionManagerParam() + "\n";

            return command;
        }

        /// <summary>
        /// Not wrapped in an edit session, unlike SetDeliveryOperator.
        /// </summary>
        public string PayDeliveryOrder(string deliveryOperatorName)
        {
            return string.Empty + string.Format("{0} {1} {2} {3} \n", "PayDeliveryOrder", InternalOrder.OrderNum, InternalOrder.Guid,
                deliveryOperatorName);
        }

        /// <summary>
        /// Resets DriveThruScreen's change flag and stores the offset choice before the cache
        /// request is returned.
        /// </summary>
        public string GetSavedAutoOrders(bool saveOffset = false)
        {
            string command = "GetCachedSavedOrders \n";
            DriveThruScreen.countChanged = false;
            DriveThruScreen.saveOffset = saveOffset;
            return command;
        }

        public string GetMobileOrdersCommand()
        {
            return "GetCachedMobileOrders ";
        }

        public bool IsGuidEqual(string guid)
        {
            return (InternalOrder != null && InternalOrder.Guid == guid);
        }

        public string GetReceiptLines()
        {
            return receiptLinesTotalService.GetReceiptLines();
        }

        /// <summary>
        /// True when any live combo in ComboPositions is middle or big.
        /// </summary>
        public bool IsStandardComboExist()
        {
            string size;
            bool standardComboExist = false;
            for (int i = 0; i < ComboPositions.Length && !standardComboExist; i++)
            {
                if (!IsComboDeleted(ComboPositions[i]))
                {
                    size = GetComboSize(FindCombo(ComboPositions[i]));
                    standardComboExist = (size == settings.Size.Middle || size == settings.Size.Big);
                }
            }
            return standardComboExist;
        }

        /// <summary>
        /// Builds the tender window title from the loyalty values set by Load.
        /// </summary>
        public string GetTenderWindowTitle()
        {
            return loyaltyPointsService.GetLoyaltyMessage(LoyaltyPointsStatus, LoyaltyPointsBalance,
                LoyaltyPointsUsed, LoyaltyPointsDescription);
        }
    }
}
