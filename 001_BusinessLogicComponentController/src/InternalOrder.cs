/*
 * Keeps the editable in-memory state of one order and turns user edits into the text command
 * script sent to the order server. Items live in three lists that share one numbering: printed
 * items first, then unprinted items, then removed items. Combos and promos refer to items only
 * through these positions, with -1 for an empty step. Edits rarely change an item in place: they
 * append a copy flagged Create and flag the old entry Delete, then Compact folds redundant
 * delete/create pairs back into in-place changes, and GetCommand walks the flags to emit commands
 * wrapped in an edit session. The loading constructor must rebuild items before combos, combos
 * before promos, and comment flags before removed items, because each stage resolves references
 * into what the earlier stages built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Entities.Enums;
using InterComponentContracts;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Dto.Order;
using InterComponentContracts.Dto.Promo.InternalDto;
using InterComponentContracts.Dto.Tables;
using InterComponentContracts.Models;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller
{
	/// <summary>
	/// Item flags used throughout: Create marks an entry not yet on the server, Delete marks one to
	/// remove with the next command, Hidden marks an item attached to a combo or promo so free-item
	/// logic skips it, and Deleted is read from loaded data and is not set anywhere in this class.
	/// </summary>
	public class InternalOrder
	{
		/// <summary>
		/// Catalog lookups: products by code and size, combos by price category, and prices by
		/// sequence id.
		/// </summary>
		private readonly ProductsAndCombos productsAndCombos;
		private readonly ILogger log;
		/// <summary>
		/// XML whose btn elements map a button code to a replacement productCode; only
		/// ReplaceSauceCode reads it.
		/// </summary>
		private readonly XElement loadedCodes;
		private readonly Settings settings;
		/// <summary>
		/// QR list stored by reference from the caller: GetCommand writes Wait, Empty and ItemGuids
		/// for changed promos, and LoadPromo reads them to hide the items of a promo that was
		/// loaded without items.
		/// </summary>
		private readonly List<QrInfo> qrCodes;

		/// <summary>
		/// Order number and identifier are written into every command; SetOrderNumber replaces
		/// both.
		/// </summary>
		public int OrderNum;
		public string Guid;
		public readonly string ExternalOrderNumber;
		/// <summary>
		/// Unified positions 0 to PrintedItems.Count - 1, as resolved by GetItem.
		/// </summary>
		public List<InternalItem> PrintedItems { get; set; } = new List<InternalItem>();
		/// <summary>
		/// Unprinted items, numbered after the printed ones. Most edits append here, so existing
		/// positions stay stable for the rest of an operation.
		/// </summary>
		public List<InternalItem> Items { get; set; } = new List<InternalItem>();
		/// <summary>
		/// Items already removed on the server, numbered after Items; kept so removed combos and
		/// position letters can still refer to them.
		/// </summary>
		public List<InternalItem> RemovedItems { get; set; } = new List<InternalItem>();
		/// <summary>
		/// One flag per removed item, in the order of the server's removed list, persisted in the
		/// order comment as the "Удл=" entry; DeleteProduct appends to it.
		/// </summary>
		public List<bool> RemovedManuallyDeleted { get; set; } = new List<bool>();
		/// <summary>
		/// Combo i is addressed as index i; FindCombo continues the numbering into RemovedCombos.
		/// </summary>
		public List<InternalComboItem> Combos { get; set; } = new List<InternalComboItem>();
		public List<InternalComboItem> RemovedCombos { get; set; } = new List<InternalComboItem>();
		/// <summary>
		/// Same as RemovedManuallyDeleted, but for removed combos, persisted as the "КомбоУдл="
		/// entry.
		/// </summary>
		public List<bool> RemovedCombosManuallyDeleted { get; set; } = new List<bool>();
		public List<InternalPromoItem> Promos { get; set; } = new List<InternalPromoItem>();
		/// <summary>
		/// A non-empty value turns IsOnFly on under the FirstOnTotalAfterOnFly print type.
		/// </summary>
		public string TotalTimeStamp;
		public AutoOrderStatusTypes AutoOrderStatus;

	    /// <summary>
	    /// Passed as the as-manager argument of many commands and of StopEditSession; it is set
	    /// together with IsStornoOrWriteOff.
	    /// </summary>
	    public bool ExecuteOrderModificationAsManager { get; set; }

		/// <summary>
		/// Counts of removed items and combos in the loaded order, used to size the manual-deletion
		/// flag lists before the comment is parsed.
		/// </summary>
		public int RemovedItemsOrigNum { get; set; }
		public int RemovedCombosOrigNum { get; set; }
		public DateTime OpenTime { get; set; } = DateTime.Now;
		public int Total { get; set; }
		public string Comment { get; set; }
		/// <summary>
		/// Set from the QR and Card entries of the comment and written back by CreateOrderComment.
		/// </summary>
		public bool QrComment;
		public bool CardComment;
		public string MainOrderGuid { get; set; }
		public int? MainOrderNumber { get; set; }
		public string MainOrderExternalNumber { get; set; }
		public bool Loaded { get; set; }
		public string LocatorNum { get; set; }
		public bool IsMobile { get; set; }
		public bool IsStornoOrWriteOff { get; set; }
		public bool IsOutsourceDiscountMode { get; internal set; }
		public bool IsDeliveryOrder { get; set; }
		/// <summary>
		/// On load this is true only when the DTO text equals bool.TrueString, that is "True".
		/// </summary>
		public bool SkipCar;
		public bool IsFiscalized { get; set; }
		public bool IsCancelledMobileOrderByTimeOut { get; set; }
		public OrderStatusTypes OrderStatus { get; set; }
		/// <summary>
		/// Last known priority; ChangeCookingPriorityCommand emits a command only when its computed
		/// value differs from this one.
		/// </summary>
		public int CookingPriority;
		/// <summary>
		/// One-shot flag: the next sauce add that fits fills every free sauce slot of its target
		/// and clears the flag.
		/// </summary>
		public bool SingleTouch;

		/// <summary>
		/// Builds an empty new order. log must not be null; the other dependencies are stored as
		/// given.
		/// </summary>
		public InternalOrder(
			ProductsAndCombos productsAndCombos,
			ILogger log,
			XElement loadedCodes,
			Settings settings, 
			List<QrInfo> qrCodes, 
			bool isStornoProducts,
			bool isDeliveryOrder,
			bool isWriteOff)
		{   
			this.productsAndCombos = productsAndCombos;
			this.log = log ?? throw new ArgumentNullException(nameof(log));
			this.loadedCodes = loadedCodes;
			this.settings = settings;
			this.qrCodes = qrCodes;
			SkipCar = false;
			IsMobile = false;
			MainOrderGuid = null;
			MainOrderNumber = null;
			MainOrderExternalNumber = null;
            ExecuteOrderModificationAsManager = false;

			// Either mode argument switches both the storno/write-off flag and the manager
			// argument on.
			UpdateExecStopEditSessionAsManager(isStornoProducts, isWriteOff);

		    IsDeliveryOrder = isDeliveryOrder;

			IsCancelledMobileOrderByTimeOut = false;
			IsFiscalized = false;
			OrderStatus = OrderStatusTypes.New;
			SingleTouch = false;
		}
		
		/// <summary>
		/// Storno and write-off orders see only the storno combo list; other orders get combos
		/// priced for the order's category.
		/// </summary>
		public ComboDto[] GetComboWithStopListDto(ProductsAndCombos productsAndCombos)
		{
			return IsStornoOrWriteOff
				? productsAndCombos.CombosStornoOnly
				: productsAndCombos.GetCombosByPriceCategory(GetPriceCategory());
		}

		/// <summary>
		/// Delivery takes precedence over outsource discount, so an order with both flags set gets
		/// Delivery prices.
		/// </summary>
		public PriceCategory GetPriceCategory() 
		{
			if (IsDeliveryOrder)
			{
				return PriceCategory.Delivery;
			}
			else if (IsOutsourceDiscountMode)
			{
				return PriceCategory.OutsourceDiscount;
			}
			return PriceCategory.Default;
		}

		/// <summary>
		/// Looks up the first catalog combo with the given code and returns its steps and size
		/// prices. When no code matches, both outputs stay null and a warning is logged, which the
		/// load methods treat as a failed combo.
		/// </summary>
		private void GetComboGroup(
			ComboDto[] combos,
			string code,
			out List<ComboGroupDto> variableGroups,
			out List<ComboSizeWithPriceDto> comboSizeWithPrice)
		{
			variableGroups = null;
			comboSizeWithPrice = null;
			var combo = combos.FirstOrDefault(x => x.Code == code);
			if (combo != null)
			{
				variableGroups = combo.VariableGroups;
				comboSizeWithPrice = combo.ComboSizeWithPrice;
				return;
			}
			log.Warn("Could not found combo by code: {@Code}.", code);
		}

		/// <summary>
		/// Rebuilds one loaded combo. It finds the items the DTO lists, records their unified
		/// positions in ComboItems and NewComboItems and hides them, then validates them against
		/// the catalog steps and spreads the positions into per-step slots. Any failure flags the
		/// combo Delete and ManuallyDelete, so the next GetCommand removes it from the order.
		/// </summary>
		private void LoadCombo(OrderComboDto comboDto)
		{
			var isError = false;

			var internalCombo = new InternalComboItem(comboDto.Id.ToString());
			internalCombo.Amount = comboDto.Amount;
			internalCombo.Price = comboDto.Price;
			int i;
			// Counts are taken before matching; positions stored for unprinted items are offset by
			// the printed count.
			int printedItemCount = PrintedItems.Count;
			int itemCount = Items.Count;

			var i3 = 0;
			// Item2 of each pair is an item identifier; the DTO order is kept and later mapped
			// onto step numbers.
			foreach (var itemGuid in comboDto.OrderRootItemsByGroups.Select(bx => bx.Item2).ToList())
			{
				// Only a visible item with the same amount as the combo qualifies. An item already
				// claimed by another combo was hidden by that match and is skipped here.
				for (i = 0; i < printedItemCount; i++)
				{
					if (PrintedItems[i].Guid == itemGuid)
					{
						if (!PrintedItems[i].Hidden && PrintedItems[i].Amount == comboDto.Amount)
							break;
					}
				}
				if (i < printedItemCount)
				{
					internalCombo.ComboItems.Add(i);
					internalCombo.NewComboItems.Add(i);
					PrintedItems[i].SetHidden();
					// Only the first listed item's ComboCode is read; it names the combo in the
					// catalog.
					if (i3 == 0)
					{
						internalCombo.Code = PrintedItems[i].ComboCode;
					}
				}
				else
				{
					// Unprinted items are searched only when no printed item matched.
					for (i = 0; i < itemCount; i++)
					{
						if (Items[i].Guid == itemGuid)
						{
							if (!Items[i].Hidden && Items[i].Amount == comboDto.Amount)
								break;
						}
					}
					if (i < itemCount)
					{
						// Unified position: with 3 printed items, Items[1] is stored as 4.
						internalCombo.ComboItems.Add(i + printedItemCount);
						internalCombo.NewComboItems.Add(i + printedItemCount);
						Items[i].SetHidden();
						if (i3 == 0)
						{
							internalCombo.Code = Items[i].ComboCode;
						}
					}
					else
					{
					    log.Warn("Guid {@ItemGuid} не найден среди блюд, отличается по количеству или уже привязан к другому комбо.", itemGuid);
						isError = true;
					}
				}
				i3++;
			}
			
			// The catalog lookup uses the code taken from the first item; an unmatched code leaves
			// ComboGroups null and fails the load below.
			GetComboGroup(
				GetComboWithStopListDto(productsAndCombos),
				internalCombo.Code,
				out internalCombo.ComboGroups,
				out internalCombo.ComboSizeWithPrice);
			if (internalCombo.ComboGroups != null)
			{
				// GetOldComboSize reads the combo size from the first attached item, and GetGroups
				// returns the step indices used at that size.
				var oldSize = GetOldComboSize(internalCombo);
				var comboGroups = internalCombo.GetGroups(oldSize);
				
				// More attached items than steps at this size cannot be mapped onto steps, so the
				// combo is rejected.
				if (internalCombo.ComboItems.Count > comboGroups.Count)
				{
					log.Warn("К комбо привязано больше блюд {@ComboItemCount}, чем шагов в описании {@GroupCount}.", internalCombo.ComboItems.Count,
						comboGroups.Count);
					isError = true;
				}
				else
				{
					foreach (var j in comboGroups)
					{
						// The step's item must be one of the step's products and must have a
						// size-map entry for the combo size with a matching product size; a match
						// applies that product's forbidden modifiers to the item.
						if (j < internalCombo.ComboItems.Count && internalCombo.ComboItems[j] != -1)
						{
							var item = GetItem(internalCombo.ComboItems[j]);
							for (i = 0;
								i < internalCombo.ComboGroups[comboGroups[j]].Products.Count &&
								internalCombo.ComboGroups[comboGroups[j]].Products[i].Number != item.Article;
								i++)
							{
							}
							if (i < internalCombo.ComboGroups[comboGroups[j]].Products.Count)
							{
								int k;
								for (k = 0;
									k < internalCombo.ComboGroups[comboGroups[j]].Products[i].SizeMap.Count &&
									(internalCombo.ComboGroups[comboGroups[j]].Products[i].SizeMap[k].ComboSize != oldSize ||
									 !IsSameSize(internalCombo.ComboGroups[comboGroups[j]].Products[i].SizeMap[k].ProductSize, item.Size));
									k++)
								{
								}
								if (k < internalCombo.ComboGroups[comboGroups[j]].Products[i].SizeMap.Count)
								{
									if (internalCombo.ComboGroups[comboGroups[j]].Products[i].ForbiddenModifiersCodes.Any())
									{
										item.ApplyForbiddenModifiers(internalCombo.ComboGroups[comboGroups[j]].Products[i].ForbiddenModifiersCodes);
									}
								}
								else
								{
									log.Warn("Размер блюда с кодом {@Article} не найден на шаге {@Group}.", item.Article, comboGroups[j]);
									isError = true;
								}
							}
							else
							{
								log.Warn("Блюдо с кодом {@Article} не найдено на шаге {@Group}.", item.Article, comboGroups[j]);
								isError = true;
							}
						}
					}
					// Rebuilds both lists with one slot per catalog step, -1 meaning no item.
					// Example: 4 steps, size steps [0,2,3] and loaded positions [10,11,12] give
					// [10,-1,11,12].
					var combosByGroup = new List<int>();
					var combosByGroupNew = new List<int>();
					for (var j = 0; j < internalCombo.ComboGroups.Count; j++)
					{
						combosByGroup.Add(-1);
						combosByGroupNew.Add(-1);
					}
					for (i = 0; i < comboGroups.Count && i < internalCombo.ComboItems.Count; i++)
					{
						combosByGroup[comboGroups[i]] = internalCombo.ComboItems[i];
						combosByGroupNew[comboGroups[i]] = internalCombo.ComboItems[i];
					}
					internalCombo.ComboItems = combosByGroup;
					internalCombo.NewComboItems = combosByGroupNew;
				}
			}
			else
			{
				log.Warn("Combo load failed: unable to retrieve data using code {@ComboCode}. Dto: {@OrderComboDto}.", internalCombo.Code, comboDto);
				isError = true;
			}

			// An invalid combo is not dropped: it stays in Combos, flagged for deletion as if it
			// had been removed by hand.
			if (isError)
			{
				internalCombo.Delete = true;
				internalCombo.ManuallyDelete = true;
			}

			Combos.Add(internalCombo);
		}

		/// <summary>
		/// Rebuilds a combo that was removed by hand, locating its items among deleted printed
		/// items and RemovedItems. If it matches a live combo, it only hands its position letter to
		/// that combo; otherwise it is kept once in RemovedCombos so MaxComboLetter still sees its
		/// letter.
		/// </summary>
		private void LoadRemovedCombo(OrderComboDto comboDto)
		{
			int i;
			int printedItemCount = PrintedItems.Count;
			int itemCount = Items.Count;
			int removedItemCount = RemovedItems.Count;
            var internalCombo = new InternalComboItem(comboDto.Id.ToString());

            var newIds = comboDto.OrderRootItemsByGroups.Select(bx => bx.Item2).ToList();

			var i3 = 0;
			foreach (var itemGuid in newIds)
			{
				var isAlreadyAdded = false;
				// Only printed items already flagged Deleted qualify here.
				for (i = 0; i < printedItemCount; i++)
				{
					if (PrintedItems[i].Guid == itemGuid)
					{
						if (PrintedItems[i].Deleted)
						{
							break;
						}
					}
				}
				if (i < printedItemCount)
				{
					isAlreadyAdded = true;
					internalCombo.ComboItems.Add(i);
					PrintedItems[i].SetHidden();
					if (i3 == 0)
					{
						internalCombo.Code = PrintedItems[i].ComboCode;
					}
				}
				// The removed list is searched even after a printed match, so the removed copy is
				// hidden too; its position is recorded only when no printed item matched.
				for (i = 0; i < removedItemCount; i++)
				{
					if (RemovedItems[i].Guid == itemGuid)
					{
						break;
					}
				}
				if (i < removedItemCount)
				{
					if (!isAlreadyAdded)
					{
						// Removed items are numbered after printed and unprinted ones: with 2
						// printed and 3 unprinted items, RemovedItems[0] is 5.
						internalCombo.ComboItems.Add(i + printedItemCount + itemCount);
					}
					RemovedItems[i].SetHidden();
					if (i3 == 0)
					{
						internalCombo.Code = RemovedItems[i].ComboCode;
					}
				}
				else
				{
					log.Warn("Guid {@ItemGuid} не найден среди удалённых блюд.", itemGuid);
				}
				i3++;
			}

			GetComboGroup(
				GetComboWithStopListDto(productsAndCombos),
				internalCombo.Code,
				out internalCombo.ComboGroups,
				out internalCombo.ComboSizeWithPrice);
			if (internalCombo.ComboGroups != null)
			{
				var oldSize = GetOldComboSize(internalCombo);
				var comboGroups = internalCombo.GetGroups(oldSize);

				var combosByGroup = new List<int>();
				var combosByGroupNew = new List<int>();
				int j;
				for (j = 0; j < internalCombo.ComboGroups.Count; j++)
				{
					combosByGroup.Add(-1);
					combosByGroupNew.Add(-1);
				}
				// Slots are filled in load order, as in LoadCombo.
				for (i = 0; i < comboGroups.Count; i++)
				{
					combosByGroup[comboGroups[i]] = internalCombo.ComboItems[i];
					combosByGroupNew[comboGroups[i]] = internalCombo.ComboItems[i];
				}
				internalCombo.ComboItems = combosByGroup;
				internalCombo.NewComboItems = combosByGroupNew;

				int combosNum = Combos.Count;
				// The first live combo with the same code and similar items in every slot takes
				// this combo's position letter.
				for (i = 0; i < combosNum && !IsComboCompactable(internalCombo, Combos[i]); i++) { }
				if (i < combosNum)
				{
					AssignPositions(internalCombo, Combos[i]);
				}
				else
				{
					// A removed combo equal to one already kept is not added a second time.
					for (i = 0; i < RemovedCombos.Count && !IsComboCompactable(internalCombo, RemovedCombos[i]); i++) { }
					if (i == RemovedCombos.Count)
					{
						RemovedCombos.Add(internalCombo);
					}
				}
			}
			else
			{
				log.Warn("Описание комбо для удалённого комбо с кодом {@ComboCode} не найдено.", internalCombo.Code);
			}
		}

		/// <summary>
		/// Attaches loaded promos to items. Each promo item identifier is matched in the DTO's
		/// printed list, then in its unprinted list, and the match is stored in the promo slot as a
		/// unified position and hidden. The DTO lists line up index by index with PrintedItems and
		/// Items, because the constructor built those lists from them in the same order.
		/// </summary>
		private void LoadPromo(OrderDto orderDto)
		{
		    int i;
		    if (orderDto.LoyaltyData != null)
			{
			    OrderPromoDto orderPromoDto;
			    for (i = 0; i < orderDto.LoyaltyData.OrderPromos.Count; i++)
			    {
                    orderPromoDto = orderDto.LoyaltyData.OrderPromos[i];
                    var internalPromo = new InternalPromoItem(orderPromoDto);

                    // Counts come from the lists built by the constructor; LoadCombo only hides
                    // items and does not change them.
                    int j, printedItemCount = PrintedItems.Count, itemCount = Items.Count;
                    var k = 0;
                    for (; k < orderPromoDto.PromoItemsGuids.Count; k++)
                    {
                        var itemGuid = orderPromoDto.PromoItemsGuids[k];
                        for (j = 0; j < printedItemCount && orderDto.PrintedItems[j].Id.ToString() != itemGuid; j++) { }
                        if (j < printedItemCount)
                        {
                            // The slot is chosen by the identifier's index k, so PromoItems must
                            // already have an entry for slot k.
                            internalPromo.PromoItems[k] = j;
                            PrintedItems[j].SetHidden();
                        }
                        else
                        {
                            for (j = 0; j < itemCount && orderDto.Items[j].Id.ToString() != itemGuid; j++) { }
                            if (j < itemCount)
                            {
                                internalPromo.PromoItems[k] = j + printedItemCount;
                                Items[j].SetHidden();
                            }
                            else
                            {
                                log.Warn("Guid {@ItemGuid} не найден среди блюд.", itemGuid);
                            }
                        }
                    }

                    // A promo stored without items may still have items recorded in a waiting QR
                    // entry by an earlier GetCommand; those items are hidden so free-item logic
                    // leaves them alone.
                    if (orderPromoDto.PromoItemsGuids.Count == 0)
                    {
                        int qrIndex = 0;
                        // QR codes are compared case-insensitively.
                        for (; qrIndex < qrCodes.Count && !String.Equals(qrCodes[qrIndex].Code, orderPromoDto.QrCode, StringComparison.OrdinalIgnoreCase); qrIndex++) { }
                        if (qrIndex < qrCodes.Count && qrCodes[qrIndex].Wait)
                        {
                            for (k = 0; k < qrCodes[qrIndex].ItemGuids.Count; k++)
                            {
                                var promoItem = qrCodes[qrIndex].ItemGuids[k];
                                for (j = 0; j < printedItemCount && orderDto.PrintedItems[j].Id.ToString() != promoItem; j++) { }
                                if (j < printedItemCount)
                                {
                                    PrintedItems[j].SetHidden();
                                }
                                else
                                {
                                    for (j = 0; j < itemCount && orderDto.Items[j].Id.ToString() != promoItem; j++) { }
                                    if (j < itemCount)
                                    {
                                        Items[j].SetHidden();
                                    }
                                    else
                                    {
                                        log.Warn("Guid {@ItemGuid} не найден среди блюд.", promoItem);
                                    }
                                }
                            }
                        }
                    }
                    Promos.Add(internalPromo);
                }
            }
		}

		/// <summary>
		/// Rebuilds an order from a server DTO. The stages run in a fixed order: flag lists are
		/// sized, then the comment fills them, then items are built, then combos and promos resolve
		/// item identifiers, and finally the manually removed items and combos are restored using
		/// those flags.
		/// </summary>
		public InternalOrder(
			ProductsAndCombos productsAndCombos,
			OrderDto orderDto, 
			ILogger log, 
			XElement loadedCodes, 
			Settings settings, 
			List<QrInfo> qrCodes,
			bool isStornoProducts,
			bool isDeliveryOrder,
			bool isWriteOff)
		{
			Loaded = true;
			this.productsAndCombos = productsAndCombos;
			this.log = log ?? throw new ArgumentNullException(nameof(log));
			this.loadedCodes = loadedCodes;
			this.settings = settings;
			this.qrCodes = qrCodes;

			OrderNum = orderDto.OrderNumber;
			ExternalOrderNumber = orderDto.ExternalNumber;
            TotalTimeStamp = orderDto.TotalTimeStamp ?? string.Empty;
		    AutoOrderStatus = orderDto.AutoOrderStatus;

			Guid = orderDto.Id.ToString();
		    // The removed counts size the flag lists before GetOrderCommentData runs, because it
		    // only sets indices that already exist.
		    RemovedItemsOrigNum = orderDto.RemovedItems.Count;
		    RemovedCombosOrigNum = orderDto.RemovedCombos.Count;

            int i;
		    for (i = 0; i < RemovedItemsOrigNum; i++)
		        RemovedManuallyDeleted.Add(false);
		    for (i = 0; i < RemovedCombosOrigNum; i++)
		        RemovedCombosManuallyDeleted.Add(false);

		    SkipCar = orderDto.SkipCar == bool.TrueString;
			CookingPriority = orderDto.CookingPriority;

			UpdateExecStopEditSessionAsManager(isStornoProducts, isWriteOff);
			IsDeliveryOrder = isDeliveryOrder;

			// An order counts as mobile when it has an external number and is not a delivery
			// order.
			IsMobile = !string.IsNullOrEmpty(orderDto.ExternalNumber) && !isDeliveryOrder;
			OrderStatus = orderDto.Status;
			IsFiscalized = orderDto.IsFiscalizedBeforePayment;
			IsCancelledMobileOrderByTimeOut = orderDto.IsCancelledMobileOrderByTimeOut;

			OpenTime = orderDto.OpenTime;
			Comment = orderDto.Comment;
			// Parses the comment into RemovedManuallyDeleted, RemovedCombosManuallyDeleted,
			// QrComment and CardComment.
			GetOrderCommentData(Comment);

			// Printed items come first and unprinted ones after, so unified positions follow the
			// DTO order.
			foreach (var itemDto in orderDto.PrintedItems)
		        PrintedItems.Add(new InternalItem(productsAndCombos, itemDto, settings));

			foreach (var item in orderDto.Items)
		        Items.Add(new InternalItem(productsAndCombos, item, settings));

		    // Combos hide their items first; LoadPromo and the restore loops below rely on that
		    // hidden state.
		    foreach (var combo in orderDto.Combos)
		        LoadCombo(combo);

			LoadPromo(orderDto);
            
			// Only removed items flagged as removed by hand are restored.
			for (i = 0; i < orderDto.RemovedItems.Count; i++)
			{
				if (RemovedManuallyDeleted[i])
				{
					var removedItem = new InternalItem(productsAndCombos, orderDto.RemovedItems[i], settings);
					int prCount = PrintedItems.Count;
					int iCount = Items.Count;
					int j = 0;
					// Searches printed, then unprinted items for one that is compactable with the
					// removed item, ignoring the discount flag. A match takes over the removed
					// item's position letter, and the removed item is not kept.
					for ( ; j < prCount + iCount && 
					        (j < prCount && !IsCompactable(removedItem, PrintedItems[j], false) ||
					         (prCount <= j && j <= prCount + iCount && !IsCompactable(removedItem, Items[j - prCount], false))); j++)
					{
					}
					if (j < prCount + iCount)
					{
						if (j < prCount)
						{
							PrintedItems[j].Position = removedItem.Position;
						}
						else
						{
							Items[j - prCount].Position = removedItem.Position;
						}
					}
					else
					{
						// Without a live twin the item is kept in RemovedItems, which extends the
						// unified numbering used by LoadRemovedCombo.
						RemovedItems.Add(removedItem);
					}
				}
			}
            
			// Removed combos are restored after removed items because LoadRemovedCombo looks their
			// items up in RemovedItems.
			for (i = 0; i < orderDto.RemovedCombos.Count; i++)
			{
				if (RemovedCombosManuallyDeleted[i])
				{
					LoadRemovedCombo(orderDto.RemovedCombos[i]);
				}
			}

			// Hides each removed item that is compactable with an earlier visible one, so
			// duplicates show only once.
			for (i = 0; i < RemovedItems.Count; i++)
			{
				if (!RemovedItems[i].Hidden)
				{
					var j = 0;
					for ( ; j < i && (RemovedItems[j].Hidden || !IsCompactable(RemovedItems[i], RemovedItems[j], false)); j++) { }
					if (j < i)
					{
						RemovedItems[i].Hidden = true;
					}
				}
			}

		    // The locator number is taken from the first active table in the section named
		    // LOCATORS, or left empty.
		    var locatorTable = orderDto.Tables
                .Where(x => x.RestaurantSection?.Name == "LOCATORS")
                .FirstOrDefault(a => a.IsActive);

		    LocatorNum = locatorTable?.Number.ToString() ?? "";

            // Runs after items are built: discounted items keep only their current size.
            RemoveSizesForDiscountedItems();

            Total = orderDto.Total;

			// A group order refers to its main order by identifier, number and external number.
			if (orderDto.GroupOrderData != null)
			{
				MainOrderGuid = orderDto.GroupOrderData.OrderId.ToString();
				MainOrderNumber = orderDto.GroupOrderData.OrderNumber;
				MainOrderExternalNumber = orderDto.GroupOrderData?.ExternalNumber;
			}

		    IsDeliveryOrder = isDeliveryOrder;
		}

        /// <summary>
        /// Limits discounted items to their current size, so CheckSize and ChangeSize reject any
        /// other size for them.
        /// </summary>
        private void RemoveSizesForDiscountedItems()
        {
            foreach (var item in PrintedItems.Where(item => item.IsDiscountApplied))
            {
                item.Sizes.RemoveAll(x => x != item.Size);
            }

            foreach (var item in Items.Where(item => item.IsDiscountApplied))
            {
                item.Sizes.RemoveAll(x => x != item.Size);
            }
        }

        /// <summary>
        /// Either mode switches both the storno/write-off flag and the manager argument on; with
        /// both false, both are cleared.
        /// </summary>
        public void UpdateExecStopEditSessionAsManager(bool isStornoProducts, bool isWriteOff)
        {
            IsStornoOrWriteOff = isStornoProducts || isWriteOff;
            ExecuteOrderModificationAsManager = isStornoProducts || isWriteOff;
        }

		/// <summary>
		/// Copies the position letter of from's first step item onto every occupied step of to;
		/// from's first slot must hold an item.
		/// </summary>
		private void AssignPositions(InternalComboItem from, InternalComboItem to)
		{
		    foreach (var i in to.ComboItems.Where(t => t != -1))
		        GetItem(i).Position = GetItem(from.ComboItems[0]).Position;
		}

		/// <summary>
		/// Parses the semicolon-separated comment written by CreateOrderComment. Example:
		/// "Удл=010;QR;" with three removed items sets RemovedManuallyDeleted[1] and QrComment.
		/// Characters beyond a list's length are ignored, and other entries are skipped.
		/// </summary>
		private void GetOrderCommentData(string comment)
		{
			if (!string.IsNullOrEmpty(comment))
			{
				string[] comments;
				var cs = comment.Split(';');
				foreach (var item in cs)
				{
					if (!string.IsNullOrEmpty(item))
					{
						if (item == "QR")
						{
							QrComment = true;
						}
						else if (item == "Card")
						{
							CardComment = true;
						}
						else
						{
							// Entries other than QR and Card are split at '=' into a key and a
							// string of 0 and 1 characters.
							comments = item.Split('=');
							if (comments[0] == "Удл")
							{
								var val = comments[1];
								for (var i = 0; i < val.Length; i++)
								{
									if (val[i] == '1' && RemovedManuallyDeleted.Count > i)
									{
										RemovedManuallyDeleted[i] = true;
									}
								}
							}
							else if (comments[0] == "КомбоУдл")
							{
								var val = comments[1];
								for (var i = 0; i < val.Length; i++)
								{
									if (val[i] == '1' && RemovedCombosManuallyDeleted.Count > i)
									{
										RemovedCombosManuallyDeleted[i] = true;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Compares sauce amounts index by index. The result is true only when both lists have the
		/// same count and every amount matches, so the lists must be in the same order.
		/// </summary>
		private bool IsSaucesSame(InternalItem x, InternalItem y)
		{
			bool result = false;
			int i = 0;
			if (x.Sauces.Count == y.Sauces.Count)
			{
				for (; i < x.Sauces.Count && x.Sauces[i].Amount == y.Sauces[i].Amount; i++) { }
				result = i == x.Sauces.Count;
			}
			return result;
		}

		private bool IsComponentsSame(InternalItem x, InternalItem y)
		{
			bool result = false;
			int i = 0;
			if (x.Components.Count == y.Components.Count)
			{
				for (; i < x.Components.Count && x.Components[i].Amount == y.Components[i].Amount; i++) { }
				result = i == x.Components.Count;
			}
			return result;
		}

		/// <summary>
		/// Same comparison for one of the three Other modifier lists, chosen by type.
		/// </summary>
		private bool IsOtherSame(int type, InternalItem x, InternalItem y)
		{
			bool result = false;
			int i = 0;
			if (x.Other[type].Count == y.Other[type].Count)
			{
				for (; i < x.Other[type].Count && x.Other[type][i].Amount == y.Other[type][i].Amount; i++) { }
				result = i == x.Other[type].Count;
			}
			return result;
		}

		/// <summary>
		/// True only when all three Other lists, indices 0 to 2, match.
		/// </summary>
		private bool IsOthersSame(InternalItem x, InternalItem y)
		{
			int i = 0;
			for (; i < 3 && IsOtherSame(i, x, y); i++) { }
			return i == 3;
		}

		/// <summary>
		/// Decides whether two items describe the same dish. Two nulls are similar; one null is
		/// not. Article, size, choice name and state, and combo size must always match. With
		/// changeable set, placement, sauce count and all modifier lists may differ, which lets a
		/// printed item absorb an edited copy.
		/// </summary>
		private bool IsSimilar(InternalItem x, InternalItem y, bool changeable = false)
		{
			bool result = true;
			if (x == null || y == null)
			{
				if (x != y)
				{
					result = false;
				}
			}
			else if (x.Article != y.Article)
			{
				result = false;
			}
			else if (x.PackageTray != y.PackageTray && !changeable)
			{
				result = false;
			}
			else if (!IsSameSize(x.Size, y.Size))
			{
				result = false;
			}
			else if (x.CurrentSauces != y.CurrentSauces && !changeable)
			{
				result = false;
			}
			else if (x.ChooseName != y.ChooseName || x.CurrentChoose != y.CurrentChoose)
			{
				result = false;
			}
			else if (!IsSameSize(x.ComboSize, y.ComboSize))
			{
				result = false;
			}
			else if (!IsSaucesSame(x, y) && !changeable)
			{
				result = false;
			}
			else if (!IsComponentsSame(x, y) && !changeable)
			{
				result = false;
			}
			else if (!IsOthersSame(x, y) && !changeable)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Looser comparison for combo steps: article and size always count, while choice state and
		/// combo size count only when changeable is false.
		/// </summary>
		private bool IsComboItemSimilar(InternalItem x, InternalItem y, bool changeable = false)
		{
			bool result = true;
			if (x == null || y == null)
			{
				if (x != y)
				{
					result = false;
				}
			}
			else if (x.Article != y.Article)
			{
				result = false;
			}
			else if (!IsSameSize(x.Size, y.Size))
			{
				result = false;
			}
			else if ((x.ChooseName != y.ChooseName || x.CurrentChoose != y.CurrentChoose) && !changeable)
			{
				result = false;
			}
			else if (!IsSameSize(x.ComboSize, y.ComboSize) && !changeable)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Two items can be merged only when neither is pending deletion or hidden, both share the
		/// same server Deleted state and, unless checkDiscount is false, both have the same
		/// discount flag; IsSimilar then decides strictly.
		/// </summary>
		private bool IsCompactable(InternalItem x, InternalItem y, bool checkDiscount = true)
		{
			bool result = true;
			if (x.Deleted != y.Deleted)
			{
				result = false;
			}
			else if (x.Delete || y.Delete)
			{
				result = false;
			}
			else if (x.Hidden || y.Hidden)
			{
				result = false;
			}
			else if (checkDiscount && x.IsDiscountApplied != y.IsDiscountApplied)
            {
                result = false;
			}
            else
			{
				result = IsSimilar(x, y, false);
			}
			return result;
		}

		/// <summary>
		/// Same code, and similar original items slot by slot over x's ComboItems, reading y's slot
		/// at the same index.
		/// </summary>
		private bool IsComboCompactable(InternalComboItem x, InternalComboItem y)
		{
			bool result;
			if (x.Code != y.Code)
			{
				result = false;
			}
			else
			{
				int i = 0;
				for (; i < x.ComboItems.Count && IsSimilar(GetItem(x.ComboItems[i]), GetItem(y.ComboItems[i])); i++) { }
				result = i == x.ComboItems.Count;
			}
			return result;
		}

		/// <summary>
		/// Like IsComboCompactable, but compares NewComboItems, that is, the combos as they will
		/// look after the pending edit.
		/// </summary>
		private bool IsChangedComboSame(InternalComboItem x, InternalComboItem y)
		{
			bool result;
			if (x.Code != y.Code)
			{
				result = false;
			}
			else
			{
				int i = 0;
				for (; i < x.ComboItems.Count && IsSimilar(GetItem(x.NewComboItems[i]), GetItem(y.NewComboItems[i])); i++) { }
				result = i == x.ComboItems.Count;
			}
			return result;
		}

		/// <summary>
		/// True when both combos point at the same original positions in every slot of combo1.
		/// </summary>
		private bool IsOriginalItemsTheSame(InternalComboItem combo1, InternalComboItem combo2)
		{
			var i = 0;
			for (; i < combo1.ComboItems.Count && combo1.ComboItems[i] == combo2.ComboItems[i]; i++) { }
			return i == combo1.ComboItems.Count;
		}

		/// <summary>
		/// Repoints every combo slot that currently uses currentId to newId; called after a created
		/// item has been folded into another position.
		/// </summary>
		private void ReplaceComboItem(int currentId, int newId)
		{
			for (var i = 0; i < Combos.Count; i++)
			{
				for (var j = 0; j < Combos[i].ComboItems.Count; j++)
				{
					if (Combos[i].NewComboItems[j] == currentId)
					{
						log.Info("Элемент {@CurrentId} встречается в комбо {@ComboIndex} на шаге {@StepIndex}, поэтому заменяем его в акции.", currentId, i, j);
						Combos[i].NewComboItems[j] = newId;
					}
				}
			}
		}
        
		/// <summary>
		/// Folds fromCombo into toCombo. Amounts add (2 and 1 give 3), fromCombo and its current
		/// items are flagged Delete, and every current item of toCombo takes the new total. Slots
		/// are walked by fromCombo's count, so both combos are expected to share their step layout.
		/// </summary>
		private void MergeCombos(int toCombo, int fromCombo)
		{
			log.Info("Объединяем комбо {@FromCombo} к {@ToCombo}.", fromCombo, toCombo);
			Combos[toCombo].ChangeAmount = true;
			Combos[toCombo].Amount = Combos[toCombo].Amount + Combos[fromCombo].Amount;
			Combos[fromCombo].Delete = true;
			for (var i = 0; i < Combos[fromCombo].NewComboItems.Count; i++)
			{
				if (Combos[fromCombo].NewComboItems[i] != -1)
				{
					GetItem(Combos[fromCombo].NewComboItems[i]).Delete = true;
				}
				if (Combos[toCombo].NewComboItems[i] != -1)
				{
					GetItem(Combos[toCombo].NewComboItems[i]).Amount = Combos[toCombo].Amount;
				}
			}
		}
        
		/// <summary>
		/// Merges pairs of live combos whose current contents match, provided all current items of
		/// the receiving combo are unprinted and the other combo is new or edited. The lower index
		/// receives the merge, and comboSelected follows the merged combo.
		/// </summary>
		private void CombineSameCombos(ref int comboSelected)
		{
			for (var i = 0; i < Combos.Count; i++)
			{
				if (!Combos[i].Delete)
				{
					for (var j = 0; j < Combos.Count; j++)
					{
						if (!Combos[j].Delete)
						{
							if (i != j)
							{
								if (IsChangedComboSame(Combos[i], Combos[j]) && IsChangedComboCountChangable(i))
								{
									if (IsComboChanged(Combos[j]) || IsComboCommentChanged(Combos[j]) || Combos[j].Create)
									{
										MergeCombos(i, j);
										if (comboSelected == j) // Заменяем индекс на индекс первого найденного комбо
										{
											comboSelected = i;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Turns a deleted original combo plus a later created copy with the same code and the same
		/// original slots into one changed combo. The old combo is revived, takes the new amount
		/// and current items, and records whether its amount or size changed; the created copy is
		/// flagged Delete. An amount difference is accepted only when the old combo's current items
		/// are all unprinted.
		/// </summary>
		private void CombineDeleteAndCreateCombos(ref int comboSelected)
		{
			for (var i = 0; i < Combos.Count - 1; i++)
			{
				if (Combos[i].Delete && !Combos[i].Create)
				{
					var j = i + 1;
					for ( ; j < Combos.Count &&
					        (Combos[j].Delete || !Combos[j].Create || Combos[i].Code != Combos[j].Code ||
					         !IsOriginalItemsTheSame(Combos[i], Combos[j]) || (Combos[i].Amount != Combos[j].Amount && !IsChangedComboCountChangable(i))); j++) { }
					if (j < Combos.Count)
					{
						log.Info("Объединяем удалённое комбо {@OldComboIndex} и новое {@NewComboIndex}.", i, j);
						Combos[i].Delete = false;
						Combos[i].ChangeAmount = Combos[i].Amount != Combos[j].Amount;
						Combos[i].ChangeSize = GetComboSize(Combos[i]) != GetComboSize(Combos[j]);
						Combos[i].Amount = Combos[j].Amount;
						Combos[j].Delete = true;
						for (var k = 0; k < Combos[j].NewComboItems.Count; k++)
						{
							Combos[i].NewComboItems[k] = Combos[j].NewComboItems[k];
							// Revived slots get ChangeComment so their item comments are sent
							// again.
							if (Combos[i].NewComboItems[k] != -1)
							{
								GetItem(Combos[i].NewComboItems[k]).ChangeComment = true;
							}
						}
						if (comboSelected == j) // Заменяем индекс на индекс первого найденного комбо
						{
							comboSelected = i;
						}
					}
				}
			}
		}
        
		/// <summary>
		/// Reconciles combo slots with the items behind them. The first pass flags for deletion
		/// every original item replaced in a slot and every item of a deleted combo, passing on the
		/// combo's manual flag. The second pass, over live combos, folds a freshly created
		/// replacement back into the original item it replaces and keeps the original identifier,
		/// so the server receives a change instead of a delete and an add.
		/// </summary>
		public void ReuseComboItems(bool printedChangeable)
		{
			for (var i = 0; i < Combos.Count; i++)
			{
				for (var j = 0; j < Combos[i].ComboItems.Count; j++)
				{
					if (Combos[i].ComboItems[j] != -1)
					{
						if (Combos[i].ComboItems[j] != Combos[i].NewComboItems[j])
						{
							if (Combos[i].ComboItems[j] != -1)
							{
								GetItem(Combos[i].ComboItems[j]).Delete = true;
							}
						}
						else if (Combos[i].Delete)
						{
							if (Combos[i].ComboItems[j] != -1)
							{
								GetItem(Combos[i].ComboItems[j]).ManuallyDelete = Combos[i].ManuallyDelete;
								GetItem(Combos[i].ComboItems[j]).Delete = true;
							}
						}
					}
				}
			}
			for (var i = 0; i < Combos.Count; i++)
			{
				if (!Combos[i].Delete)
				{
					for (var j = 0; j < Combos[i].ComboItems.Count; j++)
					{
						if (Combos[i].ComboItems[j] != Combos[i].NewComboItems[j] && // Combo different
						    Combos[i].ComboItems[j] != -1 && Combos[i].NewComboItems[j] != -1 && // Both combo items exists
						    GetItem(Combos[i].ComboItems[j]).Delete) // Current combo item marked delete
						{
							// A printed original is reused only when the new item is similar under
							// the printedChangeable rule and has the same amount, and, when
							// changeable, has not lowered its choice count.
							if (0 <= Combos[i].ComboItems[j] && Combos[i].ComboItems[j] < PrintedItems.Count) // Old combo item printed
							{
								var oldItem = GetItem(Combos[i].ComboItems[j]);
								var newItem = GetItem(Combos[i].NewComboItems[j]);
								if (oldItem != null && newItem != null && newItem.Create && IsComboItemSimilar(oldItem, newItem, printedChangeable) && 
								    IsSimilar(oldItem, newItem, printedChangeable) && oldItem.Amount == newItem.Amount &&
								    (!printedChangeable || oldItem.CurrentChoose <= newItem.CurrentChoose)) // Printed items can't change by choosed
								{
									log.Info("У комбо {@ComboIndex} на шаге {@StepIndex} объединяем распечатанное блюдо {@OldDish} и новое {@NewDish}.", i, j,
										Combos[i].ComboItems[j], Combos[i].NewComboItems[j]);
									// The merged item copies the new one but keeps the old Create
									// state and identifier; the change flags record what has to be
									// sent to the server.
									var item =
										new InternalItem(newItem)
										{
											Create = oldItem.Create,
											Guid = oldItem.Guid,
											ChangeSauces = oldItem.CurrentSauces != newItem.CurrentSauces || !IsSaucesSame(oldItem, newItem),
											ChangeModificators =
												!IsComponentsSame(oldItem, newItem) || !IsOthersSame(oldItem, newItem),
											ChangeComment = oldItem.PackageTray != newItem.PackageTray || oldItem.CurrentChoose != newItem.CurrentChoose ||
											                !IsSameSize(oldItem.ComboSize, newItem.ComboSize) || oldItem.Position != newItem.Position
										};
									// Initial amounts are taken from the old item, so the sauce
									// and modifier commands compute their differences against what
									// the server holds.
									if (item.ChangeSauces || item.ChangeModificators)
									{
										item.CopyInitialAmounts(oldItem);
									}
									// When printed items are not changeable, an old item carrying
									// change flags is only logged, and the merge still goes ahead.
									if (!printedChangeable)
									{
										if (oldItem.ChangeSauces || oldItem.ChangeModificators || oldItem.ChangeComment)
										{
											log.Warn("Распечатанные блюда не должны изменяться.");
										}
									}
									// The merged item takes the original's place in the list, the
									// new item is dropped, and the slot points at the original
									// position again.
									PrintedItems[Combos[i].ComboItems[j]] = item;
									newItem.Delete = true;
									Combos[i].NewComboItems[j] = Combos[i].ComboItems[j];
								}
							}
							else if (PrintedItems.Count <= Combos[i].ComboItems[j])
							{
								var oldItem = GetItem(Combos[i].ComboItems[j]);
								var newItem = GetItem(Combos[i].NewComboItems[j]);
								if (oldItem != null && newItem != null && oldItem.Article == newItem.Article && newItem.Create)
								{
									log.Debug("У комбо {0} на шаге {1} объединяем нераспечатанное блюдо {2} и новое {3}.", i, j, Combos[i].ComboItems[j],
										Combos[i].NewComboItems[j]);
									var item =
										new InternalItem(newItem)
										{
											Create = oldItem.Create,
											Guid = oldItem.Guid,
											ChangeAmount = oldItem.Amount != newItem.Amount,
											ChangeSauces = oldItem.CurrentSauces != newItem.CurrentSauces || !IsSaucesSame(oldItem, newItem),
											ChangeModificators = !IsComponentsSame(oldItem, newItem) || !IsOthersSame(oldItem, newItem),
											ChangeSize = !IsSameSize(oldItem.Size, newItem.Size),
											ChangeComment = oldItem.PackageTray != newItem.PackageTray ||
											                oldItem.CurrentChoose != newItem.CurrentChoose ||
											                !IsSameSize(oldItem.ComboSize, newItem.ComboSize) || oldItem.Position != newItem.Position
										};
									if (item.ChangeSauces || item.ChangeModificators)
									{
										item.CopyInitialAmounts(oldItem);
									}
									// Written back into Items at the original's index, which is
									// its unified position minus the printed count.
									Items[Combos[i].ComboItems[j] - PrintedItems.Count] = item;
									newItem.Delete = true;
									Combos[i].NewComboItems[j] = Combos[i].ComboItems[j];
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Folds later identical free items into the first one: amounts add, the later item is
		/// flagged Delete, and selected moves to the item that is kept. Items that are being
		/// edited, hidden or pending deletion take no part. Example: new items with amounts 1 and 2
		/// become one item of 3 with ChangeAmount set.
		/// </summary>
		public void CombineFreeItems(ref int selected)
		{
			for (var i = 0; i < Items.Count - 1; i++)
			{
				if (!Items[i].Delete && !Items[i].Editing && !Items[i].Hidden)
				{
					for (var j = i + 1; j < Items.Count; j++)
					{
						if (!Items[j].Delete && !Items[j].Editing && !Items[j].Hidden && IsCompactable(Items[i], Items[j]))
						{
							log.Debug("Объединяем новый свободный элемент {@NewIndex} к {@ExistingIndex}.", j, i);
							Items[i].ChangeAmount = true;
							Items[i].Amount = Items[i].Amount + Items[j].Amount;
							Items[j].Delete = true;
							if (selected == j + PrintedItems.Count)
							{
								selected = i + PrintedItems.Count;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Pairs an unprinted item deleted by an edit (not by hand) with the first later created
		/// item that has the same article and discount flag, and turns the pair into a change of
		/// the old item. The result copies the new content but keeps the old identifier, with
		/// change flags for amount, sauces, modifiers, size and comment. Promo slots, combo slots
		/// and the selection are then repointed from the created item to the old one.
		/// </summary>
		public void CombineDeleteAndCreateItems(ref int selected)
		{
			for (var i = 0; i < Items.Count - 1; i++)
			{
				if (Items[i].Delete && !Items[i].ManuallyDelete && !Items[i].Create)
				{
					var j = i + 1;
					for ( ; j < Items.Count &&
						(Items[j].Delete || !Items[j].Create || Items[i].Article != Items[j].Article || Items[i].IsDiscountApplied != Items[j].IsDiscountApplied); j++) { }
					if (j < Items.Count)
					{
						log.Info("Объединяем нераспечатанный новый элемент {@NewIndex} и нераспечатанный удалённый элемент {@OldIndex}.", j + PrintedItems.Count,
							i + PrintedItems.Count);
						var item =
							new InternalItem(Items[j])
							{
								Create = false,
								Guid = Items[i].Guid,
								ChangeAmount = Items[i].Amount != Items[j].Amount,
								ChangeSauces = Items[i].CurrentSauces != Items[j].CurrentSauces || !IsSaucesSame(Items[i], Items[j]),
								ChangeModificators =
									!IsComponentsSame(Items[i], Items[j]) || !IsOthersSame(Items[i], Items[j]),
								ChangeSize = !IsSameSize(Items[i].Size, Items[j].Size),
								ChangeComment = Items[i].PackageTray != Items[j].PackageTray || Items[i].CurrentChoose != Items[j].CurrentChoose ||
												Items[i].Position != Items[j].Position
							};
						if (item.ChangeSauces || item.ChangeModificators)
						{
							item.CopyInitialAmounts(Items[i]);
						}
						Items[i] = item;
						Items[j].Delete = true;
						#region Change promo
						var promoId = GetPromoItemId(j + PrintedItems.Count);
						if (promoId != -1)
						{
							ReplacePromoItem(promoId, j + PrintedItems.Count, i + PrintedItems.Count);
						}
						#endregion
						#region Change combos
						ReplaceComboItem(j + PrintedItems.Count, i + PrintedItems.Count);
						#endregion
						if (selected == j + PrintedItems.Count)
						{
							selected = i + PrintedItems.Count;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same folding for a printed item pending deletion; it requires a created item with the
		/// same article, amount, size and discount flag. The printed item keeps its identifier and
		/// receives change commands instead of a delete.
		/// </summary>
		public void CombinePrintedDeleteAndCreateItems(ref int selected)
		{
			for (var i = 0; i < PrintedItems.Count; i++)
			{
				if (PrintedItems[i].Delete)
				{
					var j = 0;
					for ( ; j < Items.Count &&
						(Items[j].Delete || !Items[j].Create || PrintedItems[i].Article != Items[j].Article || PrintedItems[i].Amount != Items[j].Amount ||
						!IsSameSize(PrintedItems[i].Size, Items[j].Size) || PrintedItems[i].IsDiscountApplied != Items[j].IsDiscountApplied); j++) { }
					if (j < Items.Count)
					{
						var item =
							new InternalItem(Items[j])
							{
								Create = false,
								Guid = PrintedItems[i].Guid,
								ChangeSauces = PrintedItems[i].CurrentSauces != Items[j].CurrentSauces || !IsSaucesSame(PrintedItems[i], Items[j]),
								ChangeModificators =
									!IsComponentsSame(PrintedItems[i], Items[j]) || !IsOthersSame(PrintedItems[i], Items[j]),
								ChangeComment = PrintedItems[i].PackageTray != Items[j].PackageTray ||
												PrintedItems[i].CurrentChoose != Items[j].CurrentChoose || PrintedItems[i].Position != Items[j].Position
							};
						if (item.ChangeSauces || item.ChangeModificators)
						{
							item.CopyInitialAmounts(PrintedItems[i]);
						}
						PrintedItems[i] = item;
						Items[j].Delete = true;
						#region Change promo
						var promoId = GetPromoItemId(j + PrintedItems.Count);
						if (promoId != -1)
						{
							ReplacePromoItem(promoId, j + PrintedItems.Count, i);
						}
						#endregion
						#region Change combos
						ReplaceComboItem(j + PrintedItems.Count, i);
						#endregion
						if (selected == j + PrintedItems.Count)
						{
							selected = i;
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs the folding passes in a fixed order: free items, unprinted delete/create pairs,
		/// printed pairs when printing on the fly, combo merges if allowed, combo delete/create
		/// pairs, and finally slot reuse. The item passes repoint combo slots through
		/// ReplaceComboItem before the combo passes read them. The selections are passed by
		/// reference so each pass can move them onto surviving entries.
		/// </summary>
		public void Compact(bool comboCombineAllowed, ref int comboSelected, ref int selected)
		{
			// Free items are merged only when not printing on the fly.
			if (!IsOnFly())
			{
				CombineFreeItems(ref selected);
			}
			CombineDeleteAndCreateItems(ref selected);
			if (IsOnFly())
			{
				CombinePrintedDeleteAndCreateItems(ref selected);
			}
			if (comboCombineAllowed)
			{
				CombineSameCombos(ref comboSelected);
			}
			CombineDeleteAndCreateCombos(ref comboSelected);
			ReuseComboItems(IsOnFly());
		}
        
		/// <summary>
		/// True when the item lists this product as a sauce with a positive maximum amount.
		/// </summary>
		private bool IsItemSauce(string productId, InternalItem item)
		{
			int j = 0;
			for ( ; j < item.Sauces.Count && productId != item.Sauces[j].Article; j++) { }
			return j != item.Sauces.Count && item.Sauces[j].MaximumAmount > 0;
		}
        
		/// <summary>
		/// True when some printed or unprinted item accepts this product as a sauce and still has a
		/// free sauce slot; AddProduct then treats the product as a sauce rather than a dish.
		/// </summary>
		private bool IsNeedSauce(string productId)
		{
			int itemCount = PrintedItems.Count + Items.Count;
			int i = 0;
			for ( ; i < itemCount && (!IsItemSauce(productId, GetItem(i)) || GetItem(i).CurrentSauces == GetItem(i).MaxSauces); i++) { }
			return i != itemCount && itemCount > 0;
		}
        
		/// <summary>
		/// Every modifier is at its default amount. The without-sauce entry is ignored because
		/// adding or removing sauces moves its amount.
		/// </summary>
		private bool IsAllDefault(List<InternalModificator> lst)
		{
			bool result = true;
			foreach (var item in lst)
			{
				if (item.Amount != item.DefaultAmount && item.Article != settings.Modifiers.WithoutSauceNumber)
				{
					result = false;
				}
			}
			return result;
		}
        
		/// <summary>
		/// A standard item has no sauces, no package or tray, every modifier at default, and a
		/// matching size, where empty and the middle size count as the same. Example: an item with
		/// empty size matches a middle request, while a middle item does not match a big request.
		/// </summary>
		private bool IsStandardWithSize(int itemId, string sizeType)
		{
			var item = GetItem(itemId);
			var result = item.CurrentSauces == 0 && // No sauces 
				item.PackageTray != PackageTrayType.Package && item.PackageTray != PackageTrayType.Tray &&
				IsAllDefault(item.Sauces) && IsAllDefault(item.Components) && // All modifiers are default
				((item.Size == string.Empty || item.Size == settings.Size.Middle) && (sizeType == string.Empty || sizeType == settings.Size.Middle) || item.Size == sizeType);
			if (result)
			{
				int i = 0;
				for ( ; i < 3 && IsAllDefault(item.Other[i]); i++) { }
				result = i == 3;
			}
			return result;
		}

		/// <summary>
		/// Looks for a visible unprinted standard item of the product with the same discount flag
		/// and size; AddExistingProduct then finds that item with the same search.
		/// </summary>
		private bool IsExistingStandardProductWithSize(string productId, bool isHappyHour, string sizeType)
		{
			int i = 0;
			for ( ; i < Items.Count && (Items[i].Hidden || productId != Items[i].Article || isHappyHour != Items[i].IsDiscountApplied || !IsStandardWithSize(i + PrintedItems.Count, sizeType)); i++) { }
			return i != Items.Count && (Items.Count > 0);
		}
        
		/// <summary>
		/// Adds amount, which may be negative, to the named sauce; an unknown sauce is ignored.
		/// </summary>
		private void AddSauce(InternalItem item, string productId, int amount)
		{
			int j = 0;
			for (; j < item.Sauces.Count && productId != item.Sauces[j].Article; j++) { }
			if (j < item.Sauces.Count)
			{
				item.Sauces[j].Amount += amount;
			}
		}

        /// <summary>
        /// Sums the amounts of live items of a product with the given discount flag and size. If
        /// the size is empty and the first matching item has sizes, the size is replaced by the
        /// middle size, which the caller sees through ref. Items pending deletion, removed on the
        /// server or hidden are not counted.
        /// </summary>
        public int CountItems(string productId, bool isHappyHour, ref string sizeType)
		{
			int printedItemCount = PrintedItems.Count;
			int itemCount = Items.Count;
			int count = 0;
			int i = 0;
			for ( ; i < printedItemCount + itemCount && (GetItem(i).Deleted || GetItem(i).Delete ||
					GetItem(i).Hidden || GetItem(i).Article != productId || GetItem(i).IsDiscountApplied != isHappyHour); i++)
			{
			}

			// Counting starts at the first match, since no earlier item matched.
			if (i < printedItemCount + itemCount) // Found some active products
			{
				if (sizeType == string.Empty && GetItem(i).Sizes.Count > 0)
				{
					sizeType = settings.Size.Middle;
				}
				while (i < printedItemCount + itemCount)
				{
					if (!GetItem(i).Deleted && !GetItem(i).Delete && !GetItem(i).Hidden && GetItem(i).Article == productId && IsSameSize(GetItem(i).Size, sizeType) &&
					    GetItem(i).IsDiscountApplied == isHappyHour)
						count += GetItem(i).Amount;
					i++;
				}
			}
			return count;
		}

		/// <summary>
		/// Takes the combo size from the first original slot whose item has a non-empty ComboSize
		/// and compares it with sizeType; the result is false when no slot has one. comboPos may
		/// reach into RemovedCombos through FindCombo.
		/// </summary>
		public bool IsComboSize(int comboPos, string sizeType)
		{
			bool result = false;
			int j = 0;
			for ( ; j < FindCombo(comboPos).ComboItems.Count && (FindCombo(comboPos).ComboItems[j] == -1 ||
			                                                     string.IsNullOrEmpty(GetItem(FindCombo(comboPos).ComboItems[j]).ComboSize)); j++) { }
			if (j < FindCombo(comboPos).ComboItems.Count)
			{
				if (GetItem(FindCombo(comboPos).ComboItems[j]).ComboSize == sizeType)
				{
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// A standard combo has every item standard at its own size, every choice either untouched
		/// or a single required choice, and the requested combo size; AddCombo only increments such
		/// combos.
		/// </summary>
		private bool IsStandardComboWithSize(int comboPos, string sizeType)
		{
			var combo = FindCombo(comboPos);
			bool isStandardCombo = true;
			for (var i = 0; i < combo.ComboItems.Count && isStandardCombo; i++)
			{
				if (combo.ComboItems[i] != -1)
				{
					var item = GetItem(combo.ComboItems[i]);
					if (!IsStandardWithSize(combo.ComboItems[i], item.Size))
					{
						isStandardCombo = false;
					}
					if (item.CurrentChoose != 0)
					{
						if (item.CurrentChoose != 1 || item.MinChoose != 1)
						{
							isStandardCombo = false;
						}
					}
				}
			}
			
			return isStandardCombo && IsComboSize(comboPos, sizeType);
		}
        
		/// <summary>
		/// Sums the amounts of combos in Combos with the code and size, including combos flagged
		/// Delete.
		/// </summary>
		public int CountCombos(string code, string sizeType)
		{
			int comboCount = Combos.Count;
			int count = 0;
			for (int i = 0; i < comboCount; i++)
			{
				if (FindCombo(i).Code == code && IsComboSize(i, sizeType))
					count += FindCombo(i).Amount;
			}
			return count;
		}

		/// <summary>
		/// Removes deleteAmount units of a product, walking from the last unified position
		/// backwards so the newest items go first. Whole items are flagged Delete; a partly removed
		/// unprinted item has its amount lowered, and a partly removed printed item is first moved
		/// into Items by MoveItem. Example: items of 2 and then 3, deleting 4, flags the 3 and
		/// lowers the 2 to 1.
		/// </summary>
		public void DeleteProducts(bool isPrintNeed, string productId, int deleteAmount, bool isHappyHour, string sizeType, bool manually, out string command, ref int comboSelected, ref int selected)
		{
			int printedCount = PrintedItems.Count;
			int itemsCount = Items.Count;
			var j = itemsCount + printedCount - 1;
			for ( ; j >= 0 && deleteAmount > 0; j--)
			{
				if (!GetItem(j).Deleted && !GetItem(j).Hidden &&
				    GetItem(j).Article == productId && GetItem(j).Size == sizeType && GetItem(j).IsDiscountApplied == isHappyHour)
				{
					if (GetItem(j).Amount <= deleteAmount)
					{
						GetItem(j).Delete = true;
						GetItem(j).ManuallyDelete = manually;
						deleteAmount -= GetItem(j).Amount;
					}
					else if (0 < deleteAmount)
					{
						if (j < printedCount)
						{
							// A printed item cannot change amount in place, so a created copy
							// takes the reduced amount and the printed item is deleted; selection
							// moves to the copy at the end of Items.
							var newPos = MoveItem(j);
							GetItem(newPos).Amount = GetItem(newPos).Amount - deleteAmount;
							deleteAmount = 0;
							selected = PrintedItems.Count + Items.Count - 1;
						}
						else
						{
						    GetItem(j).Amount = GetItem(j).Amount - deleteAmount;
							deleteAmount = 0;
							GetItem(j).ChangeAmount = true;
							selected = j;
						}
					}
				}
			}
			Compact(true, ref comboSelected, ref selected);
			GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
		}

		/// <summary>
		/// True only when every step used at the combo's size points at an unprinted position,
		/// because printed combo items cannot change their amount.
		/// </summary>
		private bool IsComboCountChangable(int comboPos)
		{
			int printedItemCount = PrintedItems.Count;
			bool changable = true;
			var combo = Combos[comboPos];
			var comboGroups = combo.GetGroups(GetOldComboSize(combo));
				foreach (var item in comboGroups)
				{
					changable = printedItemCount <= combo.ComboItems[item];
					if (!changable)
					{
						break;
					}
				}
			return changable;
		}

		/// <summary>
		/// Same test on the current slots, skipping empty ones.
		/// </summary>
		private bool IsChangedComboCountChangable(int comboPos)
		{
			int i = 0, printedItemCount = PrintedItems.Count;
			bool changable = true;
			var combo = Combos[comboPos];
			while (i < combo.NewComboItems.Count && changable)
			{
				if (combo.NewComboItems[i] != -1)
				{
					changable = printedItemCount <= combo.NewComboItems[i];
				}
				++i;
			}

			return changable;
		}

		/// <summary>
		/// Removes deleteAmount units of combos with the code and size, newest first. Whole combos
		/// are flagged Delete as removed by hand. A partial removal lowers the amount in place when
		/// all the combo's items are unprinted; otherwise it creates a reduced copy with copied
		/// items and deletes the original. Ends with Compact and GetCommand.
		/// </summary>
		public void DeleteCombo(
			bool isPrintNeed,
			string code,
			int deleteAmount,
			string sizeType,
			bool manually,
			out string command,
			out int comboSelected,
			out int selected)
		{
			comboSelected = 0;
			selected = 0;
			for (int i = Combos.Count - 1; i >= 0 && deleteAmount > 0; i--)
			{
				if (FindCombo(i).Code == code && IsComboSize(i, sizeType))
				{
					if (FindCombo(i).Amount <= deleteAmount)
					{
						FindCombo(i).Delete = true;
						FindCombo(i).ManuallyDelete = true;
						deleteAmount -= FindCombo(i).Amount;
					}
					else if (0 < deleteAmount)
					{
						if (IsComboCountChangable(i))
						{
							FindCombo(i).Amount = FindCombo(i).Amount - deleteAmount;
							deleteAmount = 0;
							FindCombo(i).ChangeAmount = true;
							comboSelected = i;
						}
						else
						{
							var newCombo = new InternalComboItem(FindCombo(i));
							newCombo.Create = true;
							newCombo.Amount = newCombo.Amount - deleteAmount;
							for (var j = 0; j < newCombo.ComboItems.Count; j++)
							{
								if (newCombo.ComboItems[j] != -1)
								{
									var item = new InternalItem(GetItem(newCombo.ComboItems[j]));
									item.Create = true;
									item.Amount = newCombo.Amount;
									Items.Add(item);
									// Each copied item is appended, so its unified position is the
									// last one.
									newCombo.NewComboItems[j] = PrintedItems.Count + Items.Count - 1;
								}
								else
								{
									newCombo.NewComboItems[j] = -1;
								}
							}
							Combos.Add(newCombo);
							comboSelected = Combos.Count - 1;
							selected = -1;
							FindCombo(i).Delete = true;
						}
					}
				}
			}
			Compact(true, ref comboSelected, ref selected);
			GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
		}

		/// <summary>
		/// Highest first position character among all items, removed ones included, with this
		/// product, discount flag and size; a space when none has a position. NextLetter turns the
		/// result into the next free letter.
		/// </summary>
		public char MaxLetter(string articleId, bool isHappyHour, string sizeType)
		{
			var result = ' ';
			for (var i = 0; i < PrintedItems.Count; i++)
			{
				if (PrintedItems[i].Article == articleId && PrintedItems[i].IsDiscountApplied == isHappyHour && PrintedItems[i].Size == sizeType && PrintedItems[i].Position.Length > 0 &&
				    PrintedItems[i].Position[0] > result)
				{
					result = PrintedItems[i].Position[0];
				}
			}
			for (var i = 0; i < Items.Count; i++)
			{
				if (Items[i].Article == articleId && Items[i].IsDiscountApplied == isHappyHour && Items[i].Size == sizeType && Items[i].Position.Length > 0 && Items[i].Position[0] > result)
				{
					result = Items[i].Position[0];
				}
			}
			for (var i = 0; i < RemovedItems.Count; i++)
			{
				if (RemovedItems[i].Article == articleId && RemovedItems[i].IsDiscountApplied == isHappyHour && RemovedItems[i].Size == sizeType &&
				    RemovedItems[i].Position.Length > 0 && RemovedItems[i].Position[0] > result)
				{
					result = RemovedItems[i].Position[0];
				}
			}
			return result;
		}

		/// <summary>
		/// Same for combos, reading the first step's item, including removed combos; the first slot
		/// must hold an item.
		/// </summary>
		public char MaxComboLetter(string comboId)
		{
			var result = ' ';
			for (var i = 0; i < Combos.Count; i++)
			{
				if (Combos[i].Code == comboId)
				{
					var position = GetItem(Combos[i].ComboItems[0]).Position;
					if (position.Length > 0 && position[0] > result)
					{
						result = position[0];
					}
				}
			}
			for (var i = 0; i < RemovedCombos.Count; i++)
			{
				if (RemovedCombos[i].Code == comboId)
				{
					var position = GetItem(RemovedCombos[i].ComboItems[0]).Position;
					if (position.Length > 0 && position[0] > result)
					{
						result = position[0];
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Steps through the sequence space, 0–9, A–Z, a–z: a space gives '0', '9' gives 'A' and
		/// 'Z' gives 'a'. Any other character, 'z' included, is returned unchanged.
		/// </summary>
		public char NextLetter(char letter)
		{
			if (letter == ' ')
			{
				letter = '0';
			}
			else if ('0' <= letter && letter < '9')
			{
				letter++;
			}
			else if (letter == '9')
			{
				letter = 'A';
			}
			else if ('A' <= letter && letter < 'Z')
			{
				letter++;
			}
			else if (letter == 'Z')
			{
				letter = 'a';
			}
			else if ('a' <= letter && letter < 'z')
			{
				letter++;
			}
			return letter;
		}

		/// <summary>
		/// Returns the productCode of the first btn element whose code equals productId and whose
		/// productCode is not empty; otherwise productId comes back unchanged.
		/// </summary>
		public string ReplaceSauceCode(string productId)
		{
			foreach (var el in loadedCodes.Elements("btn"))
			{
				if (el != null)
				{
					if (el.Element("code")?.Value == productId)
					{
						if (!string.IsNullOrEmpty(el.Element("productCode")?.Value))
						{
							productId = el.Element("productCode")?.Value;
							break;
						}
					}
				}
			}
			return productId;
		}

		/// <summary>
		/// Adds a new item for a product that is not yet in the order. The catalog is asked for the
		/// given size and, when that size is empty, for the default product size. The item gets the
		/// next position letter for the product, selection moves to it, and Compact and GetCommand
		/// run. Returns false with a warning when the product is not found.
		/// </summary>
		private bool AddNonexistingProduct(
			bool isPrintNeed,
			string productId,
			int productAmount,
			bool isHappyHour,
			string sizeType,
			out string command,
			ref int comboSelected,
			ref int selected
		)
		{
			bool result = false;
			command = string.Empty;
			ProductDto product;
			int i;
			if (productsAndCombos.FindProductAndSequenceId(productId, sizeType, out product, out i))
			{
				result = true;
			}
			else if (string.IsNullOrEmpty(sizeType) && productsAndCombos.FindProductAndSequenceId(productId, settings.Size.ProductDefaultSize, out product, out i))
			{
				sizeType = settings.Size.ProductDefaultSize;
				result = true;
			}
			if (result)
			{
				var item = new InternalItem(productsAndCombos, productId, sizeType, product, settings);
				item.Amount = productAmount;
				item.Create = true;
				item.IsDiscountApplied = isHappyHour;
				item.Position = NextLetter(MaxLetter(productId, isHappyHour, sizeType)).ToString();
				Items.Add(item);
				comboSelected = -1;
                selected = PrintedItems.Count + Items.Count - 1;
				// In a delivery order, the stub product in the first unprinted slot is deleted
				// once a real product is added with printing.
				if (IsDeliveryOrder && isPrintNeed && Items.Count > 0 && Items[0].Article == settings.Common.DeliveryDefaultProductStubCode)
				{
					Items[0].Delete = true;
				}
				Compact(true, ref comboSelected, ref selected);
				GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
			}
			else
				log.Warn("Продукт с кодом {@ProductId} и размером {@SizeType} не найден среди активных блюд.", productId, sizeType);
			
			return result;
		}
        
		/// <summary>
		/// Appends a created copy of the first visible standard item of the product, with the given
		/// amount and its position plus "0"; Compact may then merge it into that item. Call it only
		/// after IsExistingStandardProductWithSize returned true for the same arguments, as
		/// AddProduct does.
		/// </summary>
		private void AddExistingProduct(
			bool isPrintNeed,
			string productId,
			int productAmount,
			bool isHappyHour,
			string sizeType,
			out string command,
			ref int comboSelected,
			ref int selected)
		{
			int i = 0;
			for ( ; i < Items.Count && (Items[i].Hidden || !(productId == Items[i].Article) || isHappyHour != Items[i].IsDiscountApplied || 
				!IsStandardWithSize(i + PrintedItems.Count, sizeType)); i++) { }
			var item = new InternalItem(Items[i])
			{
				Create = true,
				Amount = productAmount,
				Position = Items[i].Position + "0"
			};
			Items.Add(item);
			selected = PrintedItems.Count + Items.Count - 1;
			Compact(true, ref comboSelected, ref selected);
			GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
		}

		/// <summary>
		/// A valid printed or unprinted position; removed positions are excluded.
		/// </summary>
		private bool IsActiveItem(int itemId)
		{
			return 0 <= itemId && itemId < PrintedItems.Count + Items.Count;
		}

		/// <summary>
		/// Puts up to productAmount sauce portions on an item and returns what is left. Free slots
		/// per unit are MaxSauces minus CurrentSauces. If the amount covers every unit, one copy
		/// gets all slots filled; otherwise the item splits into fully sauced units, at most one
		/// partly sauced unit and untouched units. Example: 3 units with 2 free slots each and 3
		/// portions give 1 full unit, 1 unit with 1 sauce and 1 plain unit, suffixes "0", "1", "2",
		/// with 0 left.
		/// </summary>
		private int AddSauceProductToItem(
			int itemId,
			string productId,
			int productAmount,
			ref int comboSelected,
			ref int selected
		)
		{
			if (IsActiveItem(itemId) && productAmount > 0)
			{
				var item = GetItem(itemId);
				if (!item.Delete && IsItemSauce(productId, item) && item.CurrentSauces < item.MaxSauces)
				{
					// With SingleTouch, any amount that fits is raised to fill every free slot,
					// and the flag is cleared.
					if (productAmount <= item.Amount * (item.MaxSauces - item.CurrentSauces) && SingleTouch)
					{
						productAmount = item.Amount * (item.MaxSauces - item.CurrentSauces);
						SingleTouch = false;
					}
					if (productAmount >= item.Amount * (item.MaxSauces - item.CurrentSauces)) // Change all sauces in one position
					{
						var newItem = new InternalItem(item)
						{
							Create = true,
							Amount = item.Amount,
							CurrentSauces = item.MaxSauces
						};
						AddSauce(newItem, productId, item.MaxSauces - item.CurrentSauces);
						// Each added sauce takes one portion from the without-sauce entry, so that
						// entry changes by the negative amount.
						AddSauce(newItem, settings.Modifiers.WithoutSauceNumber, -(item.MaxSauces - item.CurrentSauces)); // Действительно, отрицательная величина
						productAmount -= item.Amount * (item.MaxSauces - item.CurrentSauces);
						newItem.Position = item.Position;
						Items.Add(newItem);
						comboSelected = -1;
						#region Change promo
						// A promo that held the original now holds the copy.
						var promoId = GetPromoItemId(itemId);
						if (promoId != -1)
						{
							ReplacePromoItem(promoId, itemId, PrintedItems.Count + Items.Count - 1);
						}
						#endregion
						selected = PrintedItems.Count + Items.Count - 1;
					}
					else // Change several sauces in the position
					{
						int k;
						int additionalOne = 0;
						// k units get all their free slots; any remainder goes into one extra
						// unit.
						k = productAmount / (item.MaxSauces - item.CurrentSauces); // Count of items with changed sauces
						if (productAmount - k * (item.MaxSauces - item.CurrentSauces) > 0)
						{
							additionalOne = 1;
						}
						var withoutSauce = item.Amount - k - additionalOne;
						if (k > 0)
						{
							var newItem = new InternalItem(item)
							{
								Create = true,
								Amount = k,
								CurrentSauces = item.MaxSauces
							};
							AddSauce(newItem, productId, item.MaxSauces - item.CurrentSauces);
							AddSauce(newItem, settings.Modifiers.WithoutSauceNumber, -(item.MaxSauces - item.CurrentSauces));
							productAmount -= k * (item.MaxSauces - item.CurrentSauces);
							newItem.Position = item.Position + "0";
							Items.Add(newItem);
							comboSelected = -1;
							selected = PrintedItems.Count + Items.Count - 1;
						}
						if (additionalOne == 1)
						{
							var newItem = new InternalItem(item)
							{
								Create = true,
								Amount = 1,
								CurrentSauces = item.CurrentSauces + productAmount
							};
							AddSauce(newItem, productId, productAmount);
							AddSauce(newItem, settings.Modifiers.WithoutSauceNumber, -productAmount);
							productAmount = 0;
							newItem.Position = item.Position + "1";
							Items.Add(newItem);
							comboSelected = -1;
							selected = PrintedItems.Count + Items.Count - 1;
						}
						if (withoutSauce > 0)
						{
							var newItem = new InternalItem(item)
							{
								Create = true,
								Amount = withoutSauce,
								Position = item.Position + "2"
							};
							Items.Add(newItem);
						}
					}
					// The original is replaced by the copies appended above.
					item.Delete = true;
				}
			}
			return productAmount;
		}

		/// <summary>
		/// A live combo at a valid index in Combos.
		/// </summary>
		private bool IsActiveCombo(int comboId)
		{
			return 0 <= comboId && comboId < Combos.Count && !Combos[comboId].Delete;
		}

		/// <summary>
		/// Distributes sauce portions over one combo's steps: the first step always, other steps
		/// only when they have a choice name and are fully chosen. When a step produced exactly one
		/// new item, the slot is repointed to it; several new items are only logged. Local
		/// variables take the selection outputs so the caller's selection is not changed. Returns
		/// the portions left.
		/// </summary>
		private int AddSauceToParticularCombo(
			InternalComboItem combo,
			string productId,
			int productAmount
		)
		{
		    int j;
		    int n;
		    int itemsAdded = -1;
            int lastSelected = -1;

			var groups = combo.GetGroups(GetOldComboSize(combo));
			foreach (var i in groups)
			{
				if (combo.NewComboItems[i] != -1)
				{
					var group = combo.ComboGroups[i].Name;
					var stepItem = GetItem(combo.NewComboItems[i]);
					// Items.Count before and after the call shows how many items the step
					// produced.
					n = Items.Count;
					if (i == 0)
					    productAmount = AddSauceProductToItem(combo.NewComboItems[i], productId, productAmount, ref itemsAdded, ref lastSelected);
					else if (!String.IsNullOrEmpty(group) && stepItem.CurrentChoose == stepItem.MaxChoose)
					    productAmount = AddSauceProductToItem(combo.NewComboItems[i], productId, productAmount, ref itemsAdded, ref lastSelected);
					j = Items.Count;
					if (j > n)
					{
						if (j - n == 1)
						{
							combo.NewComboItems[i] = PrintedItems.Count + j - 1;
						}
						else
						{
							log.Info("Ожидался только один новый элемент.");
						}
					}
				}
			}
			return productAmount;
		}

		/// <summary>
		/// Adds sauce to a combo by splitting it as AddSauceProductToItem splits an item. Free
		/// slots are summed over fully chosen steps that accept the sauce. Example: a combo of 2
		/// with two steps of 1 free slot each and 3 portions gives one combo of 1 with 2 portions
		/// and one combo of 1 with 1 portion, and none stays plain; the original is flagged Delete.
		/// </summary>
		private int AddSauceProductToCombo(
			int comboId,
			string productId,
			int productAmount,
			ref int selectedCombo,
			ref int selected
		)
		{
			int i;
			int availableSauceAmount = 0;
			if (IsActiveCombo(comboId) && productAmount > 0)
			{
				var combo = FindCombo(comboId);
				int availableMaxSauceAmountInStep = -1;
				int availableSauceAmountInStep = 0;
				var groupNums = combo.GetGroups(GetOldComboSize(combo));
				foreach (int j in groupNums)
				{
					if (combo.NewComboItems[j] != -1)
					{
						var item = GetItem(combo.NewComboItems[j]);
						if (item.CurrentChoose == item.MaxChoose && IsItemSauce(productId, item) && item.CurrentSauces < item.MaxSauces)
						{
							availableSauceAmountInStep += item.MaxSauces - item.CurrentSauces;
							if (availableMaxSauceAmountInStep == -1)
							{
								availableMaxSauceAmountInStep = item.MaxSauces - item.CurrentSauces;
							}
						}
					}
				}
				// With SingleTouch and an amount that fits, the whole combo is filled using the
				// first step's free slots as the per-unit count; otherwise this value is reset to
				// -1 and the normal split applies.
				if (availableMaxSauceAmountInStep > 0 && productAmount <= combo.Amount * availableMaxSauceAmountInStep && SingleTouch)
				{
					productAmount = combo.Amount * availableMaxSauceAmountInStep;
					SingleTouch = false;
				}
				else
				{
					availableMaxSauceAmountInStep = -1;
				}
				availableSauceAmount = Math.Min(productAmount, combo.Amount * availableSauceAmountInStep);
				productAmount -= availableSauceAmount;
				if (availableSauceAmountInStep > 0)
				{
					int fullCount;
					int additionalOne = 0;
					// Number of combos that get every free slot filled; any remainder goes into
					// one extra combo.
					fullCount = availableSauceAmount / availableSauceAmountInStep; // Count of combos with changed sauces
					if (availableSauceAmount - fullCount * availableSauceAmountInStep > 0)
					{
						additionalOne = 1;
					}
					var withoutSauce = combo.Amount - fullCount - additionalOne;
					// In the SingleTouch case every unit goes into the fully sauced combo.
					if (availableMaxSauceAmountInStep != -1)
					{
						fullCount = combo.Amount;
						additionalOne = 0;
						withoutSauce = 0;
					}
					if (fullCount > 0)
					{
						var newCombo = new InternalComboItem(combo);
						newCombo.Create = true;
						newCombo.Amount = fullCount;
						for (i = 0; i < newCombo.ComboItems.Count; i++)
						{
							if (newCombo.ComboItems[i] != -1)
							{
								var item = new InternalItem(GetItem(newCombo.ComboItems[i]));
								item.Create = true;
								item.Amount = fullCount;
								if (i == 0)
								{
									item.Position = item.Position + "0";
								}
								item.ChangeComment = true;
								Items.Add(item);
								newCombo.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
							}
							else
							{
								newCombo.NewComboItems[i] = -1;
							}
						}
						availableSauceAmount = AddSauceToParticularCombo(newCombo, productId, availableSauceAmount);
						Combos.Add(newCombo);
						selectedCombo = Combos.Count - 1;
						selected = -1;
					}
					if (additionalOne == 1)
					{
						var newCombo = new InternalComboItem(combo);
						newCombo.Create = true;
						newCombo.Amount = 1;
						for (i = 0; i < newCombo.ComboItems.Count; i++)
						{
							if (newCombo.ComboItems[i] != -1)
							{
								var item = new InternalItem(GetItem(newCombo.ComboItems[i]));
								item.Create = true;
								item.Amount = 1;
								if (i == 0)
								{
									item.Position = item.Position + "1";
								}
								item.ChangeComment = true;
								Items.Add(item);
								newCombo.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
							}
							else
							{
								newCombo.NewComboItems[i] = -1;
							}
						}
						availableSauceAmount = AddSauceToParticularCombo(newCombo, productId, availableSauceAmount);
						Combos.Add(newCombo);
						selectedCombo = Combos.Count - 1;
						selected = -1;
					}
					if (withoutSauce > 0)
					{
						var newCombo = new InternalComboItem(combo);
						newCombo.Create = true;
						newCombo.Amount = withoutSauce;
						for (i = 0; i < newCombo.ComboItems.Count; i++)
						{
							if (newCombo.ComboItems[i] != -1)
							{
								var item = new InternalItem(GetItem(newCombo.ComboItems[i]));
								item.Create = true;
								item.Amount = withoutSauce;
								if (i == 0)
								{
									item.Position = item.Position + "2";
								}
								item.ChangeComment = true;
								Items.Add(item);
								newCombo.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
							}
							else
							{
								newCombo.NewComboItems[i] = -1;
							}
						}
						Combos.Add(newCombo);
					}
					combo.Delete = true;
				}
			}

			// Portions not placed inside the new combos are returned together with the excess over
			// the combo's capacity.
			return productAmount + availableSauceAmount;
		}

		/// <summary>
		/// Places sauce portions in priority order: the selected item or combo, then promo items,
		/// then the listed combos, then the listed visible items, stopping once nothing is left;
		/// returns the remainder. Negative promo positions are skipped.
		/// </summary>
		private int AddSauceProduct(string productId, int productAmount, int[] promoPositions, int[] comboPositions, int[] itemPositions, ref int selectedCombo, ref int selected)
		{
			if (selected != -1)
			{
			    productAmount = AddSauceProductToItem(selected, productId, productAmount, ref selectedCombo, ref selected);
			}
			else if (selectedCombo != -1)
			{
			    productAmount = AddSauceProductToCombo(selectedCombo, productId, productAmount, ref selectedCombo, ref selected);
			}

		    int i = 0;
		    for (; productAmount > 0 && i < promoPositions.Length; i++)
		    {
		        if (promoPositions[i] >= 0)
		        {
		            productAmount = AddSauceProductToItem(promoPositions[i], productId, productAmount, ref selectedCombo, ref selected);
		        }
		    }
		    i = 0;
		    for (; productAmount > 0 && i < comboPositions.Length; i++)
		        productAmount = AddSauceProductToCombo(comboPositions[i], productId, productAmount, ref selectedCombo, ref selected);
		    i = 0;
		    for (; productAmount > 0 && i < itemPositions.Length; i++)
		    {
		        if (!GetItem(itemPositions[i]).Hidden)
		        {
		            productAmount = AddSauceProductToItem(itemPositions[i], productId, productAmount, ref selectedCombo, ref selected);
		        }
		    }
		    return productAmount;
		}

		/// <summary>
		/// Entry point for a product button. A product that some item can take as a sauce is spread
		/// as sauce, even when a standard copy exists; otherwise an existing standard copy is
		/// increased, and otherwise the product is added as new. When ReplaceSauceCode maps the
		/// code to another product, the result is true with that code and the amount to add, so the
		/// caller can repeat the call. Error text is set when the product is not found or is the
		/// without-sauce entry.
		/// </summary>
		public bool AddProduct(
			bool isPrintNeed,
			string productId,
			bool isMultiplier,
			int productAmount,
			bool isHappyHour,
			string sizeType,
			int[] promoPositions,
			int[] comboPostions,
			int[] itemPositions,
			out string newProductId,
			out int newProductAmount,
			out string errorMsg,
			out string command,
			ref int comboSelected,
			ref int selected)
		{
			newProductId = string.Empty;
			newProductAmount = 0;
			errorMsg = string.Empty;
			command = string.Empty;
			bool sauceChanged = false;

			var exist = IsExistingStandardProductWithSize(productId, isHappyHour, sizeType);
			var sauce = IsNeedSauce(productId);
			
			if (!exist && !sauce)
			{
				// Also applied when the product is no sauce for any current item, so a mapped
				// button code is still redirected.
				newProductId = ReplaceSauceCode(productId); // На случай замененного кода соуса
				if (newProductId != productId)
				{
					sauceChanged = true;
					newProductAmount = productAmount;
				}
				else if (productId != settings.Modifiers.WithoutSauceNumber)
				{
					if (!AddNonexistingProduct(isPrintNeed, productId, productAmount, isHappyHour, sizeType, out command, ref comboSelected, ref selected))
					{
						errorMsg = InternalMessage.ProductNotFound;
					}
				}
				else
				{
					errorMsg = InternalMessage.ProductNotForSale;
				}
			}
			else if (sauce)
			{
				newProductAmount = AddSauceProduct(productId, productAmount, promoPositions, comboPostions, itemPositions, ref comboSelected, ref selected);
				if (newProductAmount > 0)
				{
					newProductId = ReplaceSauceCode(productId);
					if (newProductId != productId)
					{
						sauceChanged = true;
					}
				}
				// When the remainder is redirected to another code, Compact and GetCommand are
				// skipped and command stays empty.
				if (!sauceChanged)
				{
					Compact(true, ref comboSelected, ref selected);
					GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
				}
			}
			else if (exist)
			{
				AddExistingProduct(isPrintNeed, productId, productAmount, isHappyHour, sizeType, out command, ref comboSelected, ref selected);
			}
			return sauceChanged;
		}

		/// <summary>
		/// Counts the active size-map entries for the combo size over all products of a step; more
		/// than one means the step offers a choice.
		/// </summary>
		private int CountActiveProducts(ComboGroupDto group, string sizeType)
		{
			int result = 0;
			for (int i = 0; i < group.Products.Count; i++)
			{
				for (int j = 0; j < group.Products[i].SizeMap.Count; j++)
				{
					if (group.Products[i].SizeMap[j].ComboSize == sizeType && group.Products[i].SizeMap[j].Active)
					{
						result++;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Applies the forbidden modifiers of the step product with this code; an unknown code
		/// changes nothing.
		/// </summary>
		private void RemoveForbiddenModifiers(InternalItem item, ComboGroupDto group, string productCode)
		{
			int j = 0;
			for ( ; j < group.Products.Count && group.Products[j].Number != productCode; j++)
			{
			}
			if (j < group.Products.Count)
			{
				item.ApplyForbiddenModifiers(group.Products[j].ForbiddenModifiersCodes);
			}
		}

		/// <summary>
		/// Creates the hidden item for one step of a new combo, or null when the product is
		/// missing. The first step's item carries the combo code and size. A step with several
		/// active options starts unchosen (0 of 1); a step with one option counts as chosen and
		/// required (1 of 1) and gets that product's forbidden modifiers.
		/// </summary>
		private InternalItem AddDefaultStepToCombo(string comboCode, string comboSize, int comboAmount, int stepNum, ComboGroupDto group, string productCode, string productSize, string position)
		{
			InternalItem result = null;
			ProductDto product;
			int productPrice;
			if (productsAndCombos.FindProductAndSequenceId(productCode, productSize, out product, out productPrice))
			{
				result = new InternalItem(productsAndCombos, productCode, productSize, product, settings);
				result.Amount = comboAmount;
				result.Hidden = true;
				result.Create = true;
				if (stepNum == 0)
				{
					result.ComboCode = comboCode;
					result.ComboSize = comboSize;
				}
				if (CountActiveProducts(group, comboSize) > 1)
				{
					result.MinChoose = 0;
					result.CurrentChoose = 0;
				}
				else
				{
					result.MinChoose = 1;
					result.CurrentChoose = 1;
					RemoveForbiddenModifiers(result, group, productCode);
				}
				result.MaxChoose = 1;
				result.ChooseName = group.Name;
				result.Position = position;
				result.ChangeComment = true;
			}
			else
			{ 
				log.Warn("Продукт с кодом {@ProductCode} и размером {@ProductSize} не найден среди активных блюд.", productCode, productSize);
			}
			return result;
		}

		/// <summary>
		/// Creates a combo from the catalog using each step's default for the size. A default
		/// article of "-1" leaves the step empty. If any step has no default for the size or its
		/// product is missing, the combo is not added and every item appended during this call is
		/// flagged Delete. The first step's item gets the next combo position letter.
		/// </summary>
		public bool AddNewInternalCombo(bool isPrintNeed, string code, int comboAmount, string sizeType, bool isCommandNeed, out string command, ref int comboSelected, ref int selected)
		{
			var result = false;
			var combos = GetComboWithStopListDto(productsAndCombos);
			command = string.Empty;
			var i = 0;
			
			for ( ; i < combos.Length && combos[i].Code != code; i++) { }

			if (i < combos.Length)
			{
				result = true;
				var position = NextLetter(MaxComboLetter(code)) + string.Empty;
				int itemCount = Items.Count;
				var combo = combos[i];
				var internalCombo = new InternalComboItem(code, combo.VariableGroups, combo.ComboSizeWithPrice);
				internalCombo.Amount = comboAmount;
				internalCombo.Create = true;
				int j;
				// The loop stops at the first failed step.
				for (j = 0; result && j < combo.VariableGroups.Count; j++)
				{
					var group = combo.VariableGroups[j];
					int k = 0;
					for ( ; k < group.Defaults.Count && group.Defaults[k].ComboSize != sizeType; k++) { }
					if (k < group.Defaults.Count)
					{
						if (group.Defaults[k].ProductArticle == "-1")
						{
							internalCombo.ComboItems.Add(-1);
							internalCombo.NewComboItems.Add(-1);
						}
						else
						{
							var itemPos = string.Empty;
							if (j == 0)
							{
								itemPos = position;
							}
							var item = AddDefaultStepToCombo(code, sizeType, comboAmount, j, group, group.Defaults[k].ProductArticle, group.Defaults[k].ProductSize, itemPos);
							if (item != null)
							{
								Items.Add(item);
								internalCombo.ComboItems.Add(PrintedItems.Count + Items.Count - 1);
								internalCombo.NewComboItems.Add(PrintedItems.Count + Items.Count - 1);
							}
							else
							{
								result = false;
							}
						}
					}
					else
					{
						result = false;
					}
				}
				if (result)
				{
                    // The combo code and size are stored on the first slot's item, which
                    // GetComboSize and GetOldComboSize read.
                    GetItem(internalCombo.ComboItems[0]).ComboCode = code;
                    GetItem(internalCombo.ComboItems[0]).ComboSize = sizeType;
					Combos.Add(internalCombo);
				}
				else
				{
					for (var k = itemCount; k < Items.Count; k++)
					{
						Items[k].Delete = true;
					}
				}
				if (isCommandNeed)
				{
					Compact(true, ref comboSelected, ref selected);
					GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
				}
			}
			return result;
		}

		/// <summary>
		/// Resolves a catalog sequence id within a step to a product and size, then returns the
		/// index in Items of a created, visible, single-unit item of that product with exactly
		/// these modifier codes. If none exists and the price for the sequence id is zero, a new
		/// single item is appended at exactly the returned index; otherwise the index equals
		/// Items.Count, which the caller treats as not found.
		/// </summary>
		private int GetItemPosBySequenceId(ComboGroupDto comboGroupDto, int sequenceId, string[] itemModifiers)
		{
			var productNumber = string.Empty;
			var productSize = string.Empty;
			var isFound = false;
			int i;
			for (i = 0; i < comboGroupDto.Products.Count && !isFound; i++)
			{
				int j = 0;
				for ( ; j < comboGroupDto.Products[i].SizeMap.Count && comboGroupDto.Products[i].SizeMap[j].SequenceId != sequenceId; j++) { }
				if (j < comboGroupDto.Products[i].SizeMap.Count)
				{
					isFound = true;
					productNumber = comboGroupDto.Products[i].Number;
					productSize = comboGroupDto.Products[i].SizeMap[j].ProductSize;
				}
			}
			
			for (i = 0; i < Items.Count && (!Items[i].Create || Items[i].Hidden || Items[i].Article != productNumber ||
			                                !IsSameSize(Items[i].Size, productSize) || Items[i].Amount != 1 || !Items[i].GetModifiersCodes().SequenceEqual(itemModifiers)); i++) { }
			
			ProductDto product;
			int productPrice;
			if (i == Items.Count && productsAndCombos.Prices[sequenceId] == 0 &&
			    productsAndCombos.FindProductAndSequenceId(productNumber, productSize, out product, out productPrice))
			{
				var item = new InternalItem(productsAndCombos, productNumber, productSize, product, settings);
				item.Amount = 1;
				item.Create = true;
				Items.Add(item);
			}
			return i;
		}

		/// <summary>
		/// Assembles a combo of one from items already in the order, one per step, identified by
		/// sequence ids; -1 leaves a step empty. Each used item is hidden, takes the step's choice
		/// name and is marked chosen, with a minimum of 1 when the step has only one active option.
		/// No combo is added when a step's item is not found, though items updated before that keep
		/// their changes.
		/// </summary>
		public bool BuildNewInternalCombo(string code, string comboSize, List<int> comboItems, PriceCategory cat, List<string[]> itemsModifiers)
		{
			bool result = false;
			var combos = productsAndCombos.GetCombosByPriceCategory(cat);
			var i = 0;
			for ( ; i < combos.Length && combos[i].Code != code; i++) { }
			if (i < combos.Length)
			{
				result = true;
				var combo = combos[i];
				var internalCombo = new InternalComboItem(code, combo.VariableGroups, combo.ComboSizeWithPrice);
				internalCombo.Amount = 1;
				internalCombo.Create = true;
				for (var j = 0; j < combo.VariableGroups.Count && result; j++)
				{
					if (comboItems[j] != -1)
					{
						var itemPos = GetItemPosBySequenceId(combo.VariableGroups[j], comboItems[j], itemsModifiers[j]);
						if (itemPos < Items.Count)
						{
							Items[itemPos].SetHidden();
							if (j == 0)
							{
								Items[itemPos].ComboCode = code;
								Items[itemPos].ComboSize = comboSize;
							}
							if (CountActiveProducts(combo.VariableGroups[j], comboSize) == 1)
							{
								Items[itemPos].MinChoose = 1;
							}
							else
							{
								Items[itemPos].MinChoose = 0;
							}
							Items[itemPos].CurrentChoose = 1;
							Items[itemPos].MaxChoose = 1;
							Items[itemPos].ChooseName = combo.VariableGroups[j].Name;
							internalCombo.ComboItems.Add(PrintedItems.Count + itemPos);
							internalCombo.NewComboItems.Add(PrintedItems.Count + itemPos);
						}
						else
						{
							result = false;
							log.Warn("Продукт для комбо {0} шага {1} с порядковым номером {2} не найден.", code, j, comboItems[j]);
						}
					}
					else
					{
						internalCombo.ComboItems.Add(-1);
						internalCombo.NewComboItems.Add(-1);
					}
				}
				if (result)
				{
					Combos.Add(internalCombo);
				}
			}
			return result;
		}

		/// <summary>
		/// Adds combos with the code and size. The first matching standard combo whose items are
		/// all unprinted is increased by the amount; otherwise a new combo is built from the
		/// catalog defaults, selected at the index it will get.
		/// </summary>
		public void AddCombo(bool isPrintNeed, string code, bool isMultiplier, int comboAmount, string sizeType, out string command, out int comboSelected, out int selected)
		{
			command = string.Empty;
			comboSelected = -1;
			selected = -1;
			int i = 0;
			for ( ; i < Combos.Count && (code != Combos[i].Code || !IsStandardComboWithSize(i, sizeType) || !IsComboCountChangable(i)); i++) { }
			if (i < Combos.Count)
			{
				Combos[i].ChangeAmount = true;
				Combos[i].Amount = Combos[i].Amount + comboAmount;
				selected = -1;
				comboSelected = i;
				Compact(true, ref comboSelected, ref selected);
				GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
			}
			else
			{
				selected = -1;
				comboSelected = Combos.Count;
				AddNewInternalCombo(isPrintNeed, code, comboAmount, sizeType, true, out command, ref comboSelected, ref selected);
			}
		}
        
		/// <summary>
		/// True when the size map has an entry for the combo size.
		/// </summary>
		private bool IsComboSizeExistInSizeMap(List<ComboSizeMapItemDto> sizeMap, string comboSize)
		{
			int j = 0;
			for ( ; j < sizeMap.Count && sizeMap[j].ComboSize != comboSize; j++) { }
			return j < sizeMap.Count;
		}

		/// <summary>
		/// A step can take the product when the product is listed in the step with an entry for the
		/// combo size, the step has an original item, and that item is not yet fully chosen.
		/// </summary>
		private bool IsComboGroupPart(int comboId, int groupId, string comboSize, string productCode)
		{
			var j = 0;
			var result = false;
			for ( ; j < Combos[comboId].ComboGroups[groupId].Products.Count && Combos[comboId].ComboGroups[groupId].Products[j].Number != productCode; j++) { }
			if (j < Combos[comboId].ComboGroups[groupId].Products.Count && 
				IsComboSizeExistInSizeMap(Combos[comboId].ComboGroups[groupId].Products[j].SizeMap, comboSize) && Combos[comboId].ComboItems[groupId] != -1)
			{
				var item = GetItem(Combos[comboId].ComboItems[groupId]);
				result = item.CurrentChoose < item.MaxChoose;
			}
			return result;
		}
        
		/// <summary>
		/// Finds the first step used at the combo's size that can take the product. comboGroup
		/// falls back to the first such step when none can, so the combo must have at least one
		/// step at its size.
		/// </summary>
		private bool IsCombosPart(int comboId, string productCode, out int comboGroup)
		{
			var groups = Combos[comboId].GetGroups(GetOldComboSize(Combos[comboId]));
			comboGroup = groups[0];
			var i = 0;
			for ( ; i < groups.Count && !IsComboGroupPart(comboId, groups[i], GetOldComboSize(Combos[comboId]), productCode); i++) { }
			if (i < groups.Count)
			{
				comboGroup = groups[i];
			}
			return i < groups.Count;
		}

		/// <summary>
		/// Resets the sauce counters and fills the without-sauce entry to its maximum, which
		/// becomes the item's sauce capacity; an item without that entry ends with no sauce
		/// capacity.
		/// </summary>
		private void AddWithoutSauce(InternalItem item)
		{
			item.MinSauces = 0;
			item.CurrentSauces = 0;
			item.MaxSauces = 0;
			foreach (var sauce in item.Sauces)
			{
				if (sauce.Article == settings.Modifiers.WithoutSauceNumber)
				{
					sauce.Amount = sauce.MaximumAmount;
					item.MaxSauces = sauce.MaximumAmount;
				}
			}
		}
		
		/// <summary>
		/// Builds a replacement step item from the catalog that keeps the step's amount, combo
		/// data, position and choice limits. clear leaves it unchosen; otherwise it is fully
		/// chosen. The product's forbidden modifiers and a full without-sauce state are applied.
		/// The given item is returned unchanged when the catalog has no such product.
		/// </summary>
		private InternalItem ReplaceItemInCombo(InternalItem item, string partCode, string partSize, bool clear, ComboGroupDto group)
		{
			var result = item;
			ProductDto product;
			int productPrice;
			if (productsAndCombos.FindProductAndSequenceId(partCode, partSize, out product, out productPrice))
			{
				result = new InternalItem(productsAndCombos, partCode, partSize, product, settings);
				result.Hidden = true;
				result.Create = true;
				result.Amount = item.Amount;
				result.ComboCode = item.ComboCode;
				result.ComboSize = item.ComboSize;
				result.Position = item.Position;
				result.ChooseName = item.ChooseName;
				result.MinChoose = item.MinChoose;
				result.MaxChoose = item.MaxChoose;
				if (!clear)
				{
					result.CurrentChoose = result.MaxChoose;
				}
				else
				{
					result.CurrentChoose = 0;
				}
				RemoveForbiddenModifiers(result, group, partCode);
				AddWithoutSauce(result);
			}
			return result;
		}

		/// <summary>
		/// Null and empty count as the same size; otherwise the strings must be equal.
		/// </summary>
		private static bool IsSameSize(string size1, string size2)
		{
			return string.IsNullOrEmpty(size1) && string.IsNullOrEmpty(size2) || size1 == size2;
		}

		public bool IsProductExist(string code, string productSize)
		{
			ProductDto productDto;
			int sequenceId;
			return productsAndCombos.FindProductAndSequenceId(code, productSize, out productDto, out sequenceId);
		}

		/// <summary>
		/// Places a product into one step. If the step already holds that product and size and
		/// clear is false, it is only marked chosen and given its forbidden modifiers. Otherwise a
		/// created copy of the whole combo gets the step replaced through ReplaceItemInCombo,
		/// comboSelected moves to the copy, the old combo is flagged Delete, and its current step
		/// items that differ from the originals are flagged Delete too.
		/// </summary>
		private void AddPartToCombo(InternalComboItem combo, int comboGroup, string partCode, string codeSize, bool clear, ref int comboSelected)
		{
			if (combo.NewComboItems[comboGroup] != -1)
			{
				var item = GetItem(combo.NewComboItems[comboGroup]);
				if (item.Article == partCode && IsSameSize(item.Size, codeSize) && !clear)
				{
					item.CurrentChoose = item.MaxChoose;
					item.ChangeComment = true;
					var step = combo.ComboGroups[comboGroup].Products.FirstOrDefault(ax => ax.Number == item.Article);
					if (step != null && step.ForbiddenModifiersCodes.Any())
					{
						item.ApplyForbiddenModifiers(step.ForbiddenModifiersCodes);
					}
				}
				else
				{
					var newCombo = new InternalComboItem(combo);
					newCombo.Create = true;
					
					for (var i = 0; i < newCombo.NewComboItems.Count; i++)
					{
						if (newCombo.NewComboItems[i] != -1)
						{
							var newItem = new InternalItem(GetItem(newCombo.NewComboItems[i]));
							newItem.Create = true;
							if (i == comboGroup)
							{
								newItem = ReplaceItemInCombo(GetItem(newCombo.NewComboItems[i]), partCode, codeSize, clear, combo.ComboGroups[comboGroup]);
							}
							Items.Add(newItem);
							newCombo.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
						}
					}
					Combos.Add(newCombo);
					comboSelected = Combos.Count - 1;
					combo.Delete = true;
					// Delete old combo items here
					var groups = combo.GetGroups(GetOldComboSize(combo));
					foreach (var i in groups)
					{
						if (combo.NewComboItems[i] != combo.ComboItems[i] && combo.NewComboItems[i] != -1)
						{
							GetItem(combo.NewComboItems[i]).Delete = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds partAmount units of a combo part to one combo when the combo has the size and a
		/// step can take the part and is still unchosen. With enough units the whole combo gets the
		/// part; otherwise the combo splits into a copy of partAmount units that gets the part
		/// (suffix "0") and a copy with the rest (suffix "1"), and the original is deleted.
		/// Example: a combo of 3 with 1 part gives copies of 1 and 2, with 0 left.
		/// </summary>
		private int AddComboPartToParticularCombo(int comboId, string partCode, int partAmount, string comboSize,
			string codeSize, ref int comboSelected, ref int selected)
		{
			int comboGroup;
			if (partAmount > 0 && IsCombosPart(comboId, partCode, out comboGroup) && GetComboSize(Combos[comboId]) == comboSize &&
			    Combos[comboId].NewComboItems[comboGroup] != -1)
			{
				if (GetItem(Combos[comboId].NewComboItems[comboGroup]).CurrentChoose == 0)
				{
					if (partAmount >= Combos[comboId].Amount)
					{
						comboSelected = comboId;
						selected = -1;
						AddPartToCombo(Combos[comboId], comboGroup, partCode, codeSize, false, ref comboSelected);
						partAmount -= Combos[comboId].Amount;
					}
					else
					{
						var newCombo1 = new InternalComboItem(Combos[comboId]);
						newCombo1.Create = true;
						newCombo1.Amount = partAmount;
						for (var i = 0; i < newCombo1.ComboItems.Count; i++)
						{
							if (newCombo1.ComboItems[i] != -1)
							{
								var item = new InternalItem(GetItem(newCombo1.ComboItems[i]));
								item.Create = true;
								item.Amount = partAmount;
								if (i == 0)
								{
									item.Position = item.Position + "0";
								}
								item.ChangeComment = true;
								Items.Add(item);
								newCombo1.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
							}
							else
							{
								newCombo1.NewComboItems[i] = -1;
							}
						}
						Combos.Add(newCombo1);
						comboSelected = Combos.Count - 1;
						selected = -1;
						
						AddPartToCombo(newCombo1, comboGroup, partCode, codeSize, false, ref comboSelected);
						
						var newCombo2 = new InternalComboItem(Combos[comboId]);
						newCombo2.Create = true;
						newCombo2.Amount = Combos[comboId].Amount - partAmount;
						for (var i = 0; i < newCombo2.ComboItems.Count; i++)
						{
							if (newCombo2.ComboItems[i] != -1)
							{
								var item = new InternalItem(GetItem(newCombo2.ComboItems[i]));
								item.Create = true;
								item.Amount = Combos[comboId].Amount - partAmount;
								if (i == 0)
								{
									item.Position = item.Position + "1";
								}
								item.ChangeComment = true;
								Items.Add(item);
								newCombo2.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
							}
							else
							{
								newCombo2.NewComboItems[i] = -1;
							}
						}
						Combos.Add(newCombo2);
						partAmount = 0;
						Combos[comboId].Delete = true;
					}
				}
			}
			return partAmount;
		}

		/// <summary>
		/// Tries the selected combo first, then every live combo in order, until the units run out;
		/// returns what no combo could take.
		/// </summary>
		public int AddComboPart(
			bool isPrintNeed,
			string partCode,
			bool isMultiplier,
			int partAmount,
			string comboSize,
			string codeSize,
			out string command,
			ref int comboSelected,
			ref int selected)
		{
			if (comboSelected != -1 && comboSelected < Combos.Count)
			{
				partAmount = AddComboPartToParticularCombo(comboSelected, partCode, partAmount, comboSize, codeSize, ref comboSelected, ref selected);
			}
			// maxI is fixed before the loop, so combos created by splitting here are not visited.
			int i, maxI = Combos.Count;
			for (i = 0; i < maxI && partAmount > 0; i++)
			{
				if (IsActiveCombo(i))
				{
					partAmount = AddComboPartToParticularCombo(i, partCode, partAmount, comboSize, codeSize, ref comboSelected, ref selected);
				}
			}
			Compact(true, ref comboSelected, ref selected);
			GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
			return partAmount;
		}

		/// <summary>
		/// Changes the first entry with this name and a positive maximum, clamped to its range: an
		/// amount of 1 with maximum 2 and +3 gives 2, and 1 with minimum 0 and -3 gives 0. An
		/// amount of zero changes nothing.
		/// </summary>
		private void ChangeModificatorList(
			List<InternalModificator> modificatorsList,
			int amount,
			string name
		)
		{
			var i = 0;
			for ( ; i < modificatorsList.Count && (modificatorsList[i].Name != name || modificatorsList[i].MaximumAmount <= 0); i++) { }
			if (i < modificatorsList.Count)
			{
				if (amount > 0)
				{
					modificatorsList[i].Amount = Math.Min(modificatorsList[i].Amount + amount, modificatorsList[i].MaximumAmount);
				}
				if (amount < 0)
				{
					modificatorsList[i].Amount = Math.Max(modificatorsList[i].Amount + amount, modificatorsList[i].MinimumAmount);
				}
			}
		}

		/// <summary>
		/// Package and tray names toggle the item's placement between that value and None; any
		/// other name changes the matching entry in the components and in each of the three Other
		/// lists.
		/// </summary>
		private void ChangeModificator(InternalItem item, int amount, string name)
		{
			if (name == settings.Common.PackageName)
			{
			    if (item.PackageTray != PackageTrayType.Package)
			    {
			        item.PackageTray = PackageTrayType.Package;
			    }
			    else
			    {
			        item.PackageTray = PackageTrayType.None;
			    }
			}
			else if (name == settings.Common.TrayName)
			{
			    if (item.PackageTray != PackageTrayType.Tray)
			    {
			        item.PackageTray = PackageTrayType.Tray;
			    }
			    else
			    {
			        item.PackageTray = PackageTrayType.None;
			    }
			}
			else
			{
			    ChangeModificatorList(item.Components, amount, name);
			    for (var i = 0; i < 3; i++)
			    {
			        ChangeModificatorList(item.Other[i], amount, name);
			    }
			}
		}

		/// <summary>
		/// Maps the relPos-th occupied slot to its slot index, skipping -1 slots. Example: slots
		/// [5,-1,7] with relPos 1 give absPos 2. Returns false when there are not enough occupied
		/// slots.
		/// </summary>
		private bool ConvertRelPosToAbsPos(InternalComboItem combo, int relPos, out int absPos)
		{
			var j = 0;
			absPos = -1;
			while (absPos < combo.NewComboItems.Count && j <= relPos)
		    {
		        absPos++;
		        while (absPos < combo.NewComboItems.Count && combo.NewComboItems[absPos] == -1)
		            absPos++;
		        if (absPos < combo.NewComboItems.Count)
		            j++;
		    }
			return absPos < combo.NewComboItems.Count;
		}

		/// <summary>
		/// Applies a modifier change to the item at the itemPos-th occupied step of the combo, or
		/// logs a warning when there is no such step.
		/// </summary>
		private void ChangeModificatorInParticularCombo(
			InternalComboItem combo,
			int itemPos,
			int amount,
			string name)
		{
			int absPos;
			if (ConvertRelPosToAbsPos(combo, itemPos, out absPos))
			{
				log.Debug("Относительная позиция {@RelativePos}, абсолютная позиция {@AbsolutePos}", itemPos, absPos);
				ChangeModificator(GetItem(combo.NewComboItems[absPos]), amount, name);
			}
			else
			{
                log.Warn("Позиция в комбо не найдена.");
			}
		}

		/// <summary>
		/// Printed items cannot be edited in place: this appends a created copy to Items, flags the
		/// printed item Delete and returns the copy's unified position.
		/// </summary>
		public int MoveItem(int itemPos)
		{
			var newItem = new InternalItem(PrintedItems[itemPos]);
			newItem.Create = true;
			Items.Add(newItem);
			PrintedItems[itemPos].Delete = true;
			return PrintedItems.Count + Items.Count - 1;
		}

		/// <summary>
		/// Applies a modifier change to multiplier units of an item. With more units than the
		/// multiplier, the item splits into a changed copy of multiplier units (suffix "0") and an
		/// unchanged rest (suffix "1"), and selection goes to the changed copy. Otherwise a single
		/// changed copy keeps the position and is marked Editing, which keeps CombineFreeItems from
		/// merging it while it is being edited.
		/// </summary>
		public void ChangeModificators(bool isPrintNeed, int itemPos, int multiplier, int amount, string name, out string command, ref int comboSelected, ref int selected)
		{
			command = string.Empty;
			if (GetItem(itemPos).Amount > multiplier)
			{
				var newItem1 = new InternalItem(GetItem(itemPos));
				newItem1.Create = true;
				newItem1.ChangeModificators = true;
				newItem1.Amount = multiplier;
				ChangeModificator(newItem1, amount, name);
				newItem1.Position = GetItem(itemPos).Position + "0";
				Items.Add(newItem1);

				var newItem2 = new InternalItem(GetItem(itemPos));
				newItem2.Create = true;
				newItem2.Amount = GetItem(itemPos).Amount - multiplier;
				newItem2.Position = GetItem(itemPos).Position + "1";
				Items.Add(newItem2);
				GetItem(itemPos).Delete = true;
				// Count minus 2 is the changed copy, appended just before the rest.
				selected = PrintedItems.Count + Items.Count - 2;
			}
			else
			{
				var newItem = new InternalItem(GetItem(itemPos));
				newItem.Create = true;
				newItem.ChangeModificators = true;
				newItem.Amount = GetItem(itemPos).Amount;
				ChangeModificator(newItem, amount, name);
				newItem.Position = GetItem(itemPos).Position;
				newItem.Editing = true;
				Items.Add(newItem);
				GetItem(itemPos).Delete = true;
				#region Change promo
				var promoId = GetPromoItemId(itemPos);
				if (promoId != -1)
				{
					ReplacePromoItem(promoId, itemPos, PrintedItems.Count + Items.Count - 1);
				}
				#endregion
				selected = PrintedItems.Count + Items.Count - 1;
			}
			Compact(true, ref comboSelected, ref selected);
			GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
		}

		/// <summary>
		/// Same split for combos: multiplier units get a copied combo whose item at the itemPos-th
		/// occupied step is changed, the rest get an unchanged copy, and the original is flagged
		/// Delete. The item copies are appended before the modifier is applied, so the change lands
		/// on the copy.
		/// </summary>
		public void ChangeComboModificators(bool isPrintNeed, int comboPos, int itemPos, int multiplier, int amount, string name, out string command, ref int comboSelected, ref int selected)
		{
			command = string.Empty;
			var combo = FindCombo(comboPos);
			InternalComboItem newCombo1 = null;
			InternalComboItem newCombo2 = null;
			comboSelected = comboPos;
			selected = -1;
			if (combo.Amount > multiplier)
			{
				var newAmount1 = multiplier;
				var newAmount2 = FindCombo(comboPos).Amount - multiplier;
				if (newAmount1 > 0)
				{
					newCombo1 = new InternalComboItem(combo);
					newCombo1.Create = true;
					newCombo1.Amount = newAmount1;
					for (var i = 0; i < newCombo1.ComboItems.Count; i++)
					{
						if (newCombo1.ComboItems[i] != -1)
						{
							var item = new InternalItem(GetItem(newCombo1.ComboItems[i]));
							item.Create = true;
							item.Amount = newAmount1;
							if (i == 0)
							{
								item.Position = item.Position + "0";
							}
							item.ChangeComment = true;
							Items.Add(item);
							newCombo1.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
						}
						else
						{
							newCombo1.NewComboItems[i] = -1;
						}
					}
					Combos.Add(newCombo1);
					ChangeModificatorInParticularCombo(newCombo1, itemPos, amount, name);
					comboSelected = Combos.Count - 1;
				}
				if (newAmount2 > 0)
				{
					newCombo2 = new InternalComboItem(combo);
					newCombo2.Create = true;
					newCombo2.Amount = newAmount2;
					for (var i = 0; i < newCombo2.ComboItems.Count; i++)
					{
						if (newCombo2.ComboItems[i] != -1)
						{
							var item = new InternalItem(GetItem(newCombo2.ComboItems[i]));
							item.Create = true;
							item.Amount = newAmount2;
							if (i == 0)
							{
								item.Position = item.Position + "1";
							}
							item.ChangeComment = true;
							Items.Add(item);
							newCombo2.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
						}
						else
						{
							newCombo2.NewComboItems[i] = -1;
						}
					}
					Combos.Add(newCombo2);
				}
				combo.Delete = true;
			}
			else
			{
				newCombo1 = new InternalComboItem(combo);
				newCombo1.Create = true;
				for (var i = 0; i < newCombo1.ComboItems.Count; i++)
				{
					if (newCombo1.ComboItems[i] != -1)
					{
						var item = new InternalItem(GetItem(newCombo1.ComboItems[i]));
						item.Create = true;
						if (i == 0)
						{
							item.Position = item.Position + "0";
						}
						item.ChangeComment = true;
						Items.Add(item);
						newCombo1.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
					}
					else
					{
						newCombo1.NewComboItems[i] = -1;
					}
				}
				Combos.Add(newCombo1);
				ChangeModificatorInParticularCombo(newCombo1, itemPos, amount, name);
				comboSelected = Combos.Count - 1;
				combo.Delete = true;
			}
			Compact(true, ref comboSelected, ref selected);
			GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
		}

		/// <summary>
		/// Writes the comment that GetOrderCommentData parses: one 0 or 1 per removed item and per
		/// removed combo, then the QR and Card flags. Example: flags [false,true] plus QR give
		/// "Удл=01;QR;". An empty list writes no entry.
		/// </summary>
		public string CreateOrderComment()
		{
			string result = string.Empty;
			if (RemovedManuallyDeleted.Count > 0)
			{
				result += "Удл=";
				for (int i = 0; i < RemovedManuallyDeleted.Count; i++)
				{
					if (RemovedManuallyDeleted[i])
					{
						result += "1";
					}
					else
					{
						result += "0";
					}
				}
				result += ";";
			}
			if (RemovedCombosManuallyDeleted.Count > 0)
			{
				result += "КомбоУдл=";
				for (var i = 0; i < RemovedCombosManuallyDeleted.Count; i++)
				{
					if (RemovedCombosManuallyDeleted[i])
					{
						result += "1";
					}
					else
					{
						result += "0";
					}
				}
				result += ";";
			}
			if (QrComment)
			{
				result += "QR;";
			}
			if (CardComment)
			{
				result += "Card;";
			}
			return result;
		}

		/// <summary>
		/// Records the item's manual flag as the next removed entry and places the comment update
		/// before the delete command. Printed positions use DeletePrintedOrderItems, and other
		/// positions use DeleteProduct.
		/// </summary>
		public string DeleteProduct(int pos, string productGuid)
		{
			string command;
			if (pos < PrintedItems.Count)
			{
				RemovedManuallyDeleted.Add(GetItem(pos).ManuallyDelete);
				command = ChangeOrderComment(CreateOrderComment());
				command += "DeletePrintedOrderItems " + OrderNum + " " + Guid + " " + pos + " " + productGuid + "\n";
			}
			else
			{
				RemovedManuallyDeleted.Add(GetItem(pos).ManuallyDelete);
				command = ChangeOrderComment(CreateOrderComment());
				command += "DeleteProduct " + OrderNum + " " + Guid + " " + pos + " " + productGuid + "\n";
			}
			return command;
		}

		/// <summary>
		/// Same for combos; the position goes through NewComboPos so created combos before it are
		/// not counted.
		/// </summary>
		public string DeleteCombo(int pos)
		{
			RemovedCombosManuallyDeleted.Add(FindCombo(pos).ManuallyDelete);
			string command = ChangeOrderComment(CreateOrderComment());
			command += "DeleteCombo " + OrderNum + " " + Guid + " " + NewComboPos(pos) + " " + Combos[pos].ComboGuid + "\n";
			return command;
		}

		/// <summary>
		/// Builds the MakeCombo command: order, combo code, amount and size, then one
		/// step,position,identifier,size group per slot joined by ';'. An empty size is written as
		/// null, and an empty slot as -1 with an empty identifier. Positions go through NewPos.
		/// </summary>
		public string MakeCombo(int pos)
		{
			string result = string.Empty;
			var combo = FindCombo(pos);
			var size = GetComboSize(combo);
			for (var i = 0; i < combo.NewComboItems.Count; i++)
			{
				if (combo.NewComboItems[i] != -1)
				{
					var s1 = GetItem(combo.NewComboItems[i]).Size;
					if (string.IsNullOrEmpty(s1))
					{
						s1 = "null";
					}
					var itemGuid = GetItem(combo.NewComboItems[i]).Guid;
					if (string.IsNullOrEmpty(result))
					{
						result = "MakeCombo " + OrderNum + " " + Guid + " " + Combos[pos].Code + " " + Combos[pos].Amount + " " + size + " " +
								 i + "," + NewPos(combo.NewComboItems[i]) + "," + itemGuid + "," + s1;
					}
					else
					{
						result = result + ";" + i + "," + NewPos(Combos[pos].NewComboItems[i]) + "," + itemGuid + "," + s1;
					}
				}
				else
				{
					result = result + ";" + i + ",-1," + System.Guid.Empty + ",null";
				}
			}
			return result + "\n";
		}

		/// <summary>
		/// Position the server knows for a combo: created combos before it are not counted.
		/// Example: created combos at 0 and 2 put combo 3 at 1.
		/// </summary>
		private int NewComboPos(int currentPos)
		{
			var removed = 0;
            for (int i = 0; i < currentPos; ++i)
			{
			    if (FindCombo(i).Create)
			        removed++;
			}
			return currentPos - removed;
		}

		/// <summary>
		/// Same step list as MakeCombo under ChangeCombo, addressed by the combo's server position
		/// and identifier.
		/// </summary>
		public string ChangeCombo(int pos)
		{
			string result = string.Empty;
			var combo = FindCombo(pos);
			var size = GetComboSize(combo);
			for (var i = 0; i < combo.NewComboItems.Count; i++)
			{
				if (combo.NewComboItems[i] != -1)
				{
					var s1 = GetItem(combo.NewComboItems[i]).Size;
					if (string.IsNullOrEmpty(s1))
					{
						s1 = "null";
					}
					var itemGuid = GetItem(combo.NewComboItems[i]).Guid;
					if (string.IsNullOrEmpty(result))
					{
						result = "ChangeCombo " + OrderNum + " " + Guid + " " + NewComboPos(pos) + " " + combo.ComboGuid + " " + size + " " +
								 i + "," + NewPos(combo.NewComboItems[i]) + "," + itemGuid + "," + s1;
					}
					else
					{
						result = result + ";" + i + "," + NewPos(Combos[pos].NewComboItems[i]) + "," + itemGuid + "," + s1;
					}
				}
				else
				{
					result = result + ";" + i + ",-1," + System.Guid.Empty + ",null";
				}
			}
			return result + "\n";
		}

		/// <summary>
		/// Sends the combo's current amount at its server position.
		/// </summary>
		public string ChangeComboAmount(int pos)
		{
			return "ChangeComboAmount " + OrderNum + " " + Guid + " " + NewComboPos(pos) + " " + Combos[pos].ComboGuid + " " + Combos[pos].Amount + "\n";
		}

		public void SetOrderNumber(int orderNumber, string orderGuid)
		{
			OrderNum = orderNumber;
			Guid = orderGuid;
		}

		public bool IsPrinted(int pos)
		{
			return 0 <= pos && pos < PrintedItems.Count;
		}

		/// <summary>
		/// Server position of an item: created items before it that are also pending deletion never
		/// reached the server and are not counted. Example: 2 printed items, with Items[1] both
		/// created and deleted, turn unified position 5 into 4.
		/// </summary>
		private int NewPos(int currentPos)
		{
			var removed = 0;
			for (var i = PrintedItems.Count; i < currentPos; i++)
			{
				if (GetItem(i).Delete && GetItem(i).Create)
				{
					removed++;
				}
			}
			return currentPos - removed;
		}

		/// <summary>
		/// Selection position after the pending edit: every unprinted item before it that is
		/// pending deletion drops out. Positions beyond the unprinted items only log a warning, and
		/// -1 stays -1.
		/// </summary>
		public int SelectPos(int currentPos)
		{
			var removed = 0;
			if (currentPos != -1)
			{
				for (var i = PrintedItems.Count; i < currentPos; i++)
				{
					if (i < PrintedItems.Count + Items.Count)
					{
						if (GetItem(i).Delete)
						{
							removed++;
						}
					}
					else
					{
						log.Warn("Неправильная позиция внутри массивов.");
					}
				}
			}
			return currentPos - removed;
		}

		/// <summary>
		/// Same for combos: deleted combos before the position are not counted.
		/// </summary>
		public int SelectComboPos(int currentPos)
		{
			var removed = 0;
			if (currentPos != -1)
			{
				for (var i = 0; i < currentPos; i++)
				{
					if (FindCombo(i).Delete)
					{
						removed++;
					}
				}
			}

			return currentPos - removed;
		}

		/// <summary>
		/// Same mapping as SelectComboPos, with trace logging of both values.
		/// </summary>
		private int ComboSelectPos(int currentPos)
		{
			var removed = 0;
			if (currentPos != -1)
			{
			    log.Trace("Old combo selected pos: {0}", currentPos);
				for (var i = 0; i < currentPos; i++)
				{
					if (FindCombo(i).Delete)
					{
						removed++;
					}
				}
			    log.Trace("New combo selected pos: {0}", currentPos - removed);
			}

			return currentPos - removed;
		}
       
		public string AddQr(string qrCode)
		{
			return "AddQR " + OrderNum + " " + Guid + " " + qrCode + "\n";
		}

		public string GetApplyLoyaltyFunc()
		{
			return "ApplyLoyaltyPoints " + OrderNum + " " + Guid + "\n";
		}

		public string GetCancelApplyLoyaltyFunc()
		{
			return "CancelApplyLoyaltyPoints " + OrderNum + " " + Guid + "\n";
		}

		/// <summary>
		/// Command for a created item: identifier, article, amount, the item comment and the
		/// manager flag, with the size appended only when it is set.
		/// </summary>
		public string AddNewProduct(string productGuid, string productId, int productAmount, string comment, string sizeType)
		{
			string output = "AddProduct " + OrderNum + " " + Guid + " " + productGuid + " " + productId + " " + productAmount + " " + comment + " " + ExecuteOrderModificationAsManager;
			if (!string.IsNullOrEmpty(sizeType))
			{
				output += " " + sizeType;
			}
			output += "\n";
			return output;
		}
        
		public string AddOrUpdateOrderItemDiscount(int pos, string productGuid, int amount)
		{
			return "AddOrUpdateOrderItemDiscount " + OrderNum + " " + Guid + " " + pos + " " + productGuid + " " + amount + "\n";
		}
        
		/// <summary>
		/// Delivery orders use a different command name for the same comment update.
		/// </summary>
		public string ChangeOrderComment(string comment)
		{
			var command = IsDeliveryOrder ? "ChangeDeliveryComment" : "ChangeOrderComment";
			return command + " " + OrderNum + " " + Guid + " " + comment + "\n";
		}

		private string ChangeComment(int itemPos, string productGuid, string comment)
		{
			return "ChangeOrderItemComment " + OrderNum + " " + Guid + " " + itemPos + " " + productGuid + " " + comment + "\n";
		}

		private string ChangeOrderItemAmount(int itemPos, string productGuid, int amount, bool asManager)
		{
			return "ChangeOrderItemAmount " + OrderNum + " " + Guid + " " + itemPos + " " + productGuid + " " + amount + " " + asManager + "\n";
		}

		/// <summary>
		/// Compares against undiscounted units of the product; CountItems may widen an empty size
		/// to middle before counting.
		/// </summary>
		public bool IsSplitProductPossible(int amount, string productId, string sizeType)
		{
			return CountItems(productId, false, ref sizeType) >= amount;
		}

		/// <summary>
		/// First live, visible, undiscounted item of the product and size, searching printed items
		/// first.
		/// </summary>
		private bool SearchProductForSplit(string productId, string sizeType, out int pos)
		{
			var result = false;
			int prCount = PrintedItems.Count, itemCount = Items.Count;
			pos = -1;
			
			int i = 0;
			for (; i < prCount + itemCount && (GetItem(i).Deleted || GetItem(i).Delete || GetItem(i).Hidden || GetItem(i).IsDiscountApplied || 
				GetItem(i).Article != productId || !IsSameSize(GetItem(i).Size, sizeType)); i++) { }

			if (i < prCount + itemCount)
			{
				pos = i;
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Splits one unit off the first matching item. The rest, if any, becomes a created copy;
		/// the single unit becomes a hidden created copy whose unified position is returned; and
		/// the original is flagged Delete. ReplacePromoItemOrRemove uses this to fill a promo slot.
		/// </summary>
		public bool SplitProduct(string productId, string sizeType, out int newProduct)
		{
			bool result = false;
			newProduct = 0;
			int pos;
			if (SearchProductForSplit(productId, sizeType, out pos))
			{
				if (GetItem(pos).Amount > 1)
				{
					var newItem = new InternalItem(GetItem(pos))
					{
						Amount = GetItem(pos).Amount - 1,
						Create = true
					};
					Items.Add(newItem);
				}
				var item = new InternalItem(GetItem(pos))
				{
					Amount = 1,
					Create = true
				};
				item.SetHidden();
				Items.Add(item);
				newProduct = PrintedItems.Count + Items.Count - 1;
				GetItem(pos).Delete = true;
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Replaces the item with amount created single units plus, when more remain, one created
		/// copy of the rest, and flags the item Delete. Example: an amount of 5 split by 2 gives 1,
		/// 1 and 3.
		/// </summary>
		public void SplitProductByOne(InternalItem item, int amount)
		{
			for (var i = 0; i < amount; i++)
			{
				var newItem = new InternalItem(item)
				{
					Amount = 1,
					Create = true
				};
				Items.Add(newItem);
			}
			if (item.Amount > amount)
			{
				var newItem = new InternalItem(item)
				{
					Amount = item.Amount - amount,
					Create = true
				};
				Items.Add(newItem);
			}
			item.Delete = true;
		}

		/// <summary>
		/// Sauce commands for a new item: each sauce above its default is added, and the total is
		/// first removed from the without-sauce entry. Example: two sauces of 1 give RemoveModifier
		/// of 2 followed by two AddGroupModifier lines.
		/// </summary>
		public string AddSaucesCommand(InternalItem item, int pos)
		{
			string result = string.Empty;
			var totalAmount = 0;
			for (var i = 0; i < item.Sauces.Count; i++)
			{
				if (item.Sauces[i].Amount > item.Sauces[i].DefaultAmount && item.Sauces[i].Article != settings.Modifiers.WithoutSauceNumber)
				{
					totalAmount += item.Sauces[i].Amount - item.Sauces[i].DefaultAmount;
					result += MakeAddGroupModifierCommand(OrderNum, Guid, pos, item.Guid, item.Sauces[i].Article, item.Sauces[i].Amount - item.Sauces[i].DefaultAmount, ExecuteOrderModificationAsManager);
				}
			}
			if (totalAmount > 0)
			{
				result = "RemoveModifier " + OrderNum + " " + Guid + " " + pos + " " + item.Guid + " " + settings.Modifiers.WithoutSauceNumber + " " + totalAmount + "\n" + result;
			}
			return result;
		}

		/// <summary>
		/// Sauce commands for an existing item, measured against InitialAmount. Increases are added
		/// and decreases removed per sauce, and the net difference is balanced on the without-sauce
		/// entry: removed for a net gain, added for a net loss. Example: sauce A +2 and sauce B -1
		/// give a net +1, so without-sauce is removed once.
		/// </summary>
		private string ChangeSaucesCommand(InternalItem item, int pos)
		{
			string result = string.Empty;
			var totalAmount = 0;
			for (var i = 0; i < item.Sauces.Count; i++)
			{
				if (item.Sauces[i].Amount > item.Sauces[i].InitialAmount)
				{
					if (item.Sauces[i].Article != settings.Modifiers.WithoutSauceNumber)
					{
						totalAmount += item.Sauces[i].Amount - item.Sauces[i].InitialAmount;
						result += MakeAddGroupModifierCommand(OrderNum, Guid, pos, item.Guid, item.Sauces[i].Article, item.Sauces[i].Amount - item.Sauces[i].InitialAmount, ExecuteOrderModificationAsManager);
					}
				}
				else if (item.Sauces[i].Amount < item.Sauces[i].InitialAmount)
				{
					if (item.Sauces[i].Article != settings.Modifiers.WithoutSauceNumber)
					{
						totalAmount += item.Sauces[i].Amount - item.Sauces[i].InitialAmount;
						result = result + "RemoveModifier " + OrderNum + " " + Guid + " " + pos + " " + item.Guid + " " + item.Sauces[i].Article + " " +
								 (item.Sauces[i].InitialAmount - item.Sauces[i].Amount) + "\n";
					}
				}
			}
			if (totalAmount > 0)
			{
				result = "RemoveModifier " + OrderNum + " " + Guid + " " + pos + " " + item.Guid + " " + settings.Modifiers.WithoutSauceNumber + " " + totalAmount + "\n" + result;
			}
			else if (totalAmount < 0)
			{
				result = MakeAddGroupModifierCommand(OrderNum, Guid, pos, item.Guid, settings.Modifiers.WithoutSauceNumber, -totalAmount, ExecuteOrderModificationAsManager) + result;
			}
			return result;
		}

		/// <summary>
		/// Removes or adds each modifier by its difference from InitialAmount.
		/// </summary>
		private string ChangeModificatorsListCommand(List<InternalModificator> modificatorsList, int pos, string productGuid)
		{
			var result = string.Empty;
			for (var i = 0; i < modificatorsList.Count; i++)
			{
				if (modificatorsList[i].Amount < modificatorsList[i].InitialAmount)
				{
					result = result + "RemoveModifier " + OrderNum + " " + Guid + " " + pos + " " + productGuid + " " + modificatorsList[i].Article + " " +
							 (modificatorsList[i].InitialAmount - modificatorsList[i].Amount) + "\n";
				}
				if (modificatorsList[i].Amount > modificatorsList[i].InitialAmount)
				{
					result += MakeAddGroupModifierCommand(OrderNum, Guid, pos, productGuid, modificatorsList[i].Article, modificatorsList[i].Amount - modificatorsList[i].InitialAmount,
						ExecuteOrderModificationAsManager);
				}
			}
			return result;
		}

		/// <summary>
		/// Components first, then the three Other lists, all against initial amounts.
		/// </summary>
		private string ChangeModificatorsCommand(InternalItem item, int pos)
		{
			string result = string.Empty;
			result = ChangeModificatorsListCommand(item.Components, pos, item.Guid);
			for (var i = 0; i < 3; i++)
			{
				result += ChangeModificatorsListCommand(item.Other[i], pos, item.Guid);
			}
			return result;
		}

		/// <summary>
		/// Sends the item's current size at the given position.
		/// </summary>
		private string ChangeSizeCommand(InternalItem item, int pos)
		{
			return "ChangeOrderItemSize " + OrderNum + " " + Guid + " " + pos + " " + item.Guid + " " + item.Size + " " + ExecuteOrderModificationAsManager + "\n";
		}
        
		/// <summary>
		/// For new items the difference is taken from DefaultAmount instead of InitialAmount.
		/// </summary>
		private string SetModificatorsListCommand(List<InternalModificator> modificatorsList, int pos, string productGuid)
		{
			var result = string.Empty;
			for (var i = 0; i < modificatorsList.Count; i++)
			{
				if (modificatorsList[i].Amount < modificatorsList[i].DefaultAmount)
				{
					result = result + "RemoveModifier " + OrderNum + " " + Guid + " " + pos + " " + productGuid + " " + modificatorsList[i].Article + " " +
							 (modificatorsList[i].DefaultAmount - modificatorsList[i].Amount) + "\n";
				}
				if (modificatorsList[i].Amount > modificatorsList[i].DefaultAmount)
				{
					result += MakeAddGroupModifierCommand(OrderNum, Guid, pos, productGuid, modificatorsList[i].Article, modificatorsList[i].Amount - modificatorsList[i].DefaultAmount, ExecuteOrderModificationAsManager);
				}
			}
			return result;
		}

		/// <summary>
		/// Shared format for additions; the line ends with a space before the newline.
		/// </summary>
		public string MakeAddGroupModifierCommand(int orderNumber, string orderGuid, int position, string productGuid, string article, int amountDiff, bool asManager)
		{
			return "AddGroupModifier " + orderNumber + " " + orderGuid + " " + position + " " + productGuid + " " + 
				article + " " + amountDiff + " " + asManager + " \n";
		}

		/// <summary>
		/// Components first, then the three Other lists, all against defaults.
		/// </summary>
		private string SetModificatorsCommand(InternalItem item, int pos)
		{
			string result = string.Empty;
			result = SetModificatorsListCommand(item.Components, pos, item.Guid);
			for (var i = 0; i < 3; i++)
			{
				result += SetModificatorsListCommand(item.Other[i], pos, item.Guid);
			}
			return result;
		}

		/// <summary>
		/// Serialises item state into the item comment: sauce counts as min/current/max when the
		/// item takes sauces, the position letter, package or tray, choice counts under the choice
		/// name with spaces written as %20, and the combo code and size when set. Example: position
		/// A with sauces 0/1/2 gives "Соусы=0/1/2;Позиция=A;". GetCommand sends it only when it
		/// differs from the stored Comment.
		/// </summary>
		private string CreateComment(InternalItem item)
		{
			var result = string.Empty;
			if (item.MaxSauces > 0)
			{
				result = result + "Соусы=" + item.MinSauces + "/" + item.CurrentSauces + "/" + item.MaxSauces + ";";
			}
			result = result + "Позиция=" + item.Position + ";";
			if (item.PackageTray == PackageTrayType.Package)
			{
				result += "Место=Пакет;";
			}
			else if (item.PackageTray == PackageTrayType.Tray)
			{
				result += "Место=Поднос;";
			}
			if (item.MaxChoose > 0)
			{
				result = result + item.ChooseName.Replace(" ", "%20") + "=" + item.MinChoose + "/" + item.CurrentChoose + "/" + item.MaxChoose + ";";
			}
			if (!string.IsNullOrEmpty(item.ComboCode))
			{
				result = result + "Код=" + item.ComboCode + ";";
			}
			if (!string.IsNullOrEmpty(item.ComboSize))
			{
				result = result + "Размер=" + item.ComboSize + ";";
			}
			return result;
		}

		/// <summary>
		/// Maps a unified position onto the printed, unprinted and removed lists in that order.
		/// With 2 printed and 3 unprinted items, 4 is Items[2] and 5 is RemovedItems[0]. A negative
		/// position logs a warning and throws InternalItemNotFoundException.
		/// </summary>
		public InternalItem GetItem(int pos)
		{
			var n1 = PrintedItems.Count;
			var n2 = Items.Count;
			InternalItem result;
			if (0 <= pos && pos < n1)
			{
				result = PrintedItems[pos];
			}
			else if (n1 <= pos && pos < n1 + n2)
			{
				result = Items[pos - n1];
			}
			else if (n1 + n2 <= pos)
			{
				result = RemovedItems[pos - n1 - n2];
			}
			else
            {
                log.Warn("Could not found item by position {@Position}. Items {@Items}, PrintedItems {@PritedItemds}, RemovedItems {@Removed}.",
                    pos, Items, PrintedItems, RemovedItems);

                throw new InternalItemNotFoundException(pos);
            }
            return result;
		}
        
		/// <summary>
		/// Positions at or beyond Combos.Count continue into RemovedCombos; a negative position
		/// logs a warning and returns null.
		/// </summary>
		public InternalComboItem FindCombo(int pos)
		{
			var n1 = Combos.Count;
			InternalComboItem result = null;
			if (0 <= pos && pos < n1)
			{
				result = Combos[pos];
			}
			else if (n1 <= pos)
			{
				result = RemovedCombos[pos - n1];
			}
			else
		    {
		        log.Warn("Could not found combo by position: {@Position}. All data: {@Combos}, RemovedCombos {@RemovedCombos}.", pos, Combos, RemovedCombos);
            }
		    return result;
		}
        
		/// <summary>
		/// Combo size as stored on the current first step's item; the first slot must hold an item.
		/// </summary>
		public string GetComboSize(InternalComboItem combo)
		{
			return GetItem(combo.NewComboItems[0]).ComboSize;
		}

		/// <summary>
		/// Combo size from the original first step's item, or empty when the combo has no slots.
		/// </summary>
		public string GetOldComboSize(InternalComboItem combo)
		{
			var ans = string.Empty;
			if (combo.ComboItems.Count > 0)
			{
				ans = GetItem(combo.ComboItems[0]).ComboSize;
			}
			return ans;
		}

		/// <summary>
		/// A combo counts as changed at the first slot where the current item differs from the
		/// original, the slot is empty, or the item has ChangeSize set.
		/// </summary>
		private bool IsComboChanged(InternalComboItem combo)
		{
			var i = 0;
			while (i < combo.ComboItems.Count && combo.ComboItems[i] == combo.NewComboItems[i] && combo.NewComboItems[i] != -1 &&
				   GetItem(combo.NewComboItems[i])?.ChangeSize == false)
			{
				i++;
			}
			return i < combo.ComboItems.Count;
		}

		/// <summary>
		/// True when some occupied current slot has ChangeComment set.
		/// </summary>
		private bool IsComboCommentChanged(InternalComboItem combo)
		{
			var i = 0;
			for ( ; i < combo.ComboItems.Count && (combo.NewComboItems[i] == -1 || !GetItem(combo.NewComboItems[i]).ChangeComment); i++) { }
			return i < combo.ComboItems.Count;
		}

		/// <summary>
		/// True when the promo holds this item position in any slot.
		/// </summary>
		private bool IsParticularPromoItem(int promoId, int itemId)
		{
			var k = 0;
			for ( ; k < Promos[promoId].PromoItems.Count && Promos[promoId].PromoItems[k] != itemId; k++) { }
			return k < Promos[promoId].PromoItems.Count;
		}

		/// <summary>
		/// True when the promo has groups and the slot for each group holds an item.
		/// </summary>
		public bool IsPromoContainItems(int promoId)
		{
			var k = 0;
			for ( ; k < Promos[promoId].PromoGroups.Count && Promos[promoId].PromoItems[k] != -1; k++) { }
			return Promos[promoId].PromoGroups.Count > 0 && k == Promos[promoId].PromoGroups.Count;
		}
        
		/// <summary>
		/// Index of the first promo holding the item position, or -1.
		/// </summary>
		public int GetPromoItemId(int itemId)
		{
			int i = 0;
			for ( ; i < Promos.Count && !IsParticularPromoItem(i, itemId); i++) { }
			if (i == Promos.Count)
			{
				i = -1;
			}
			return i;
		}

		/// <summary>
		/// Repoints the first slot holding oldItemId and flags the promo changed, so GetCommand
		/// sends its items again.
		/// </summary>
		public void ReplacePromoItem(int promoId, int oldItemId, int newItemId)
		{
			int i = 0;
			for ( ; i < Promos[promoId].PromoItems.Count && Promos[promoId].PromoItems[i] != oldItemId; i++) { }
			if (i < Promos[promoId].PromoItems.Count)
			{
				log.Info("Элемент {@OldItemId} встречается в акции {@PromoId}, поэтому заменяем его в акции на {@NewItemId}.", oldItemId, promoId, newItemId);
				Promos[promoId].PromoItems[i] = newItemId;
				Promos[promoId].Change = true;
			}
		}
        
		/// <summary>
		/// Deleting a promo item cancels the promo only when no other free unit of the slot's first
		/// promo product, at its current promo size, exists to replace it.
		/// </summary>
		public bool IsPromoItemDeleteCancelPromo(int promoId, int itemId)
		{
			bool result = false;
			int i = 0;
			for ( ; i < Promos[promoId].PromoItems.Count && Promos[promoId].PromoItems[i] != itemId; i++) { }
			if (i < Promos[promoId].PromoItems.Count)
			{
				var size = string.Empty;
				int pos;
				var promoProduct = Promos[promoId].PromoGroups[i].PromoProducts[0];
				if (promoProduct.PromoSize != null && promoProduct.PromoSize.Current != null)
				{
					size = promoProduct.PromoSize.Current;
				}
				result = !SearchProductForSplit(promoProduct.Number, size, out pos);
			}
			return result;
		}

		/// <summary>
		/// When a promo item is deleted, this tries to split a unit of the slot's product off a
		/// free item and put it in the slot, showing the old item again. If no such unit exists,
		/// every item is released, the slots are cleared to -1, and true tells the caller the promo
		/// is now empty.
		/// </summary>
		public bool ReplacePromoItemOrRemove(int promoId, int itemId)
		{
			int i = 0;
			bool result = false;
			for ( ; i < Promos[promoId].PromoItems.Count && Promos[promoId].PromoItems[i] != itemId; i++) { }
			if (i < Promos[promoId].PromoItems.Count)
			{
				int newItemId;
				var size = string.Empty;
				var promoProduct = Promos[promoId].PromoGroups[i].PromoProducts[0];
				if (promoProduct.PromoSize != null && promoProduct.PromoSize.Current != null)
				{
					size = promoProduct.PromoSize.Current;
				}
				if (SplitProduct(promoProduct.Number, size, out newItemId))
				{
					if (Promos[promoId].PromoItems[i] != -1)
					{
						GetItem(Promos[promoId].PromoItems[i]).Hidden = false;
						Promos[promoId].PromoItems[i] = newItemId;
						Promos[promoId].Change = true;
					}
				}
				else
				{
					for (var j = 0; j < Promos[promoId].PromoItems.Count; j++)
					{
						if (Promos[promoId].PromoItems[j] != -1)
						{
							GetItem(Promos[promoId].PromoItems[j]).Hidden = false;
							Promos[promoId].PromoItems[j] = -1;
						}
					}
					Promos[promoId].Change = true;
					result = true;
				}
			}
			return result;
		}
        
		/// <summary>
		/// Sends the promo's slots as selection positions, comma-separated, with item identifiers,
		/// or an empty identifier for an empty slot. Combo selection is cleared, and item selection
		/// moves to the first slot unless it already points at one of the promo's items.
		/// </summary>
		private string AddPromoItemsCommand(int promoId, ref int comboSelected, ref int selected)
		{
			var equalWithSelected = false;
			var command = "AddPromoProducts " + OrderNum + " " + Guid + " " + Promos[promoId].Code + " ";
			var guids = string.Empty;
			comboSelected = -1;
			var j = 0;
			for ( ; j < Promos[promoId].PromoItems.Count && Promos[promoId].PromoItems[j] != selected; j++) { }
			equalWithSelected = j < Promos[promoId].PromoItems.Count;
			for (j = 0; j < Promos[promoId].PromoItems.Count; j++)
			{
				if (j != 0)
				{
					command += ",";
					guids += ",";
				}
				command += SelectPos(Promos[promoId].PromoItems[j]);
				if (Promos[promoId].PromoItems[j] != -1)
				{
					guids += GetItem(Promos[promoId].PromoItems[j]).Guid;
				}
				else
				{
					guids = guids + System.Guid.Empty;
				}
				if (j == 0 && !equalWithSelected)
				{
					selected = SelectPos(Promos[promoId].PromoItems[j]);
				}
			}
			command = command + " " + guids + "\n";
			return command;
		}

		/// <summary>
		/// Sends the promo with every slot empty.
		/// </summary>
		public string ClearPromoItemsCommand(int promoId)
		{
			var command = "AddPromoProducts " + OrderNum + " " + Guid + " " + Promos[promoId].Code + " ";
			var guids = string.Empty;
			for (var i = 0; i < Promos[promoId].PromoItems.Count; i++)
			{
				if (i != 0)
				{
					command += ",";
					guids += ",";
				}
				command += "-1";
				guids = guids + System.Guid.Empty;
			}
			command = command + " " + guids + "\n";
			return command;
		}

		/// <summary>
		/// Removes the promo by its QR code.
		/// </summary>
		private string DeletePromoCommand(int promoId)
		{
			return "DeleteQR " + OrderNum + " " + Guid + " " + Promos[promoId].Code + "\n";
		}

		public string TryCancelBillCommand()
		{
			return "TryCancelBill " + OrderNum + " " + Guid + "\n";
		}

		/// <summary>
		/// Priority is 1000 times the number of deleted printed items plus the existing ones; 2
		/// deleted and 5 existing give 2005. A command, in its own edit session, is produced only
		/// when this differs from CookingPriority.
		/// </summary>
		private string ChangeCookingPriorityCommand(int deletedPrintedItems, int existingPrintedItems)
		{
			int cookingPriority = 1000 * deletedPrintedItems + existingPrintedItems;
			string command = string.Empty;
			if (cookingPriority != CookingPriority)
			{
				command = "ChangeCookingPriority " + OrderNum + " " + Guid + " " + cookingPriority + " False\n";
				command = "CreateEditSession " + OrderNum + " " + Guid + "\n" + command + "StopEditSession " + StopEditSessionManagerParam() + "\n";
			}
			return command;
		}

		/// <summary>
		/// Counts printed items as deleted or existing; existing also includes the items printed in
		/// this pass.
		/// </summary>
		public string SetFinalState(int printingCount) // Final state for all printed items + saving print position
		{
			var deletedPrintedItems = 0;
			var existingPrintedItems = 0;
			for (var i = 0; i < PrintedItems.Count; i++)
			{
				if (PrintedItems[i].Deleted || PrintedItems[i].Delete)
				{
					deletedPrintedItems++;
				}
				else
				{
					existingPrintedItems++;
				}
			}
			return ChangeCookingPriorityCommand(deletedPrintedItems, existingPrintedItems + printingCount);
		}

		/// <summary>
		/// Turns all pending flags into one command script. Order: combo deletions and amount
		/// changes; printed item deletions and edits; identifiers for new items; unprinted
		/// deletions, additions and edits; new and changed combos, all inside one edit session.
		/// Then come printing, cooking priority and promo updates, with promo deletions moved to
		/// the front and a bill cancellation put first for billed orders. Finally both selections
		/// are mapped to post-edit positions.
		/// </summary>
		public void GetCommand(bool isPrintNeed, out string command, ref int comboSelected, ref int selected)
		{
			// Counts are captured once at the start.
			var combosCount = Combos.Count;
			var printedItemsCount = PrintedItems.Count;
			var itemsCount = Items.Count;
			command = string.Empty;
            for (var i = 0; i < combosCount; i++)
			{
				if (Combos[i].Delete && !Combos[i].Create)
				{
					command += DeleteCombo(i);
				}
                else if (!Combos[i].Delete && !Combos[i].Create && Combos[i].ChangeAmount)
			    {
			        command += ChangeComboAmount(i);
			        for (var j = 0; j < Combos[i].NewComboItems.Count; j++)
			        {
			            var item = Combos[i].NewComboItems[j];
			            if (item != -1)
			            {
			                // Only unprinted step items follow the new combo amount; printed ones
			                // are only logged.
			                if (printedItemsCount <= item)
			                {
			                    GetItem(item).Amount = Combos[i].Amount;
			                    GetItem(item).ChangeAmount = true;
			                }
			                else if (item != -1)
			                {
			                    log.Info("Комбо {@ComboIndex} содержит уже распечатанное блюдо {@DishIndex} с id: {@ItemId}", i, j, item);
			                }
			            }
			        }
			    }
			}

            bool productChanged = false;
            for (var i = 0; i < printedItemsCount; i++)
			{
				if (PrintedItems[i].Delete)
				{
					// DeleteProduct also appends a manual-deletion flag and a comment update.
					command += DeleteProduct(i, PrintedItems[i].Guid);
					productChanged = true;
				}
				else if (PrintedItems[i].ChangeSauces || PrintedItems[i].ChangeModificators || PrintedItems[i].ChangeComment)
				{
					string result = string.Empty;
					var c = CreateComment(PrintedItems[i]);
					if (PrintedItems[i].Comment != c)
					{
						result += ChangeComment(i, PrintedItems[i].Guid, c);
					}
					if (PrintedItems[i].ChangeSauces)
					{
						result += ChangeSaucesCommand(PrintedItems[i], i);
					}
					if (PrintedItems[i].ChangeModificators)
					{
						result += ChangeModificatorsCommand(PrintedItems[i], i);
					}
					command += result;
				}
			}
			// New identifiers are assigned before any command text is built, so every command
			// about the same item in this script uses the same identifier.
			for (var i = 0; i < itemsCount; i++)
			{
				if (!Items[i].Delete && Items[i].Create)
				{
					Items[i].Guid = System.Guid.NewGuid().ToString("D");
				}
			}
			for (var i = 0; i < itemsCount; i++)
			    if (Items[i].Delete)
			    {
			        if (!Items[i].Create)
			        {
			            // Existing unprinted items are deleted at their server position; created
			            // items that are also deleted were never sent and produce nothing.
			            command += DeleteProduct(NewPos(printedItemsCount + i), Items[i].Guid);
			        }
			    }
			    else if (Items[i].Create)
			    {
			        // A new item: the add, its discount, then sauces and modifiers relative to
			        // defaults, all at its server position.
			        command += AddNewProduct(Items[i].Guid, Items[i].Article, Items[i].Amount, CreateComment(Items[i]), Items[i].Size);
			        if (Items[i].IsDiscountApplied)
			        {
			            command += AddOrUpdateOrderItemDiscount(NewPos(printedItemsCount + i), Items[i].Guid, Items[i].Amount);
			        }
			        var commandForNewProduct = string.Empty;
			        if (Items[i].MaxSauces > 0)
			        {
			            commandForNewProduct += AddSaucesCommand(Items[i], NewPos(printedItemsCount + i));
			        }
			        commandForNewProduct += SetModificatorsCommand(Items[i], NewPos(printedItemsCount + i));
			        if (!string.IsNullOrEmpty(commandForNewProduct))
			        {
			            command += commandForNewProduct;
			        }
			    }
			    else if (Items[i].ChangeAmount || Items[i].ChangeSauces || Items[i].ChangeModificators || Items[i].ChangeSize ||
			             Items[i].ChangeComment)
			    {
			        if (Items[i].ChangeAmount)
			        {
			            command += ChangeOrderItemAmount(NewPos(printedItemsCount + i), Items[i].Guid, Items[i].Amount, ExecuteOrderModificationAsManager);
			            if (Items[i].IsDiscountApplied)
			            {
			                command += AddOrUpdateOrderItemDiscount(NewPos(printedItemsCount + i), Items[i].Guid, Items[i].Amount);
			            }
			        }
			        var commandForCreatedProduct = string.Empty;
			        var c = CreateComment(Items[i]);
			        if (Items[i].Comment != c)
			        {
			            commandForCreatedProduct += ChangeComment(NewPos(printedItemsCount + i), Items[i].Guid, c);
			        }
			        if (Items[i].ChangeSauces)
			        {
			            commandForCreatedProduct += ChangeSaucesCommand(Items[i], NewPos(printedItemsCount + i));
			        }
			        if (Items[i].ChangeModificators)
			        {
			            commandForCreatedProduct += ChangeModificatorsCommand(Items[i], NewPos(printedItemsCount + i));
			        }
			        if (Items[i].ChangeSize)
			        {
			            commandForCreatedProduct += ChangeSizeCommand(Items[i], NewPos(printedItemsCount + i));
			        }
			        // The promo holding the item is flagged for resending only when a comment,
			        // sauce, modifier or size command was produced.
			        if (!string.IsNullOrEmpty(commandForCreatedProduct))
			        {
			            command += commandForCreatedProduct;
			            #region Change promo
			            var promoId = GetPromoItemId(i);
			            if (promoId != -1)
			            {
			                Promos[promoId].Change = true;
			            }
			            #endregion
			        }
			    }
            // Combo commands follow the item commands, so step positions refer to items already
            // added in this script.
            for (var i = 0; i < combosCount; i++)
			{
				if (Combos[i].Create && !Combos[i].Delete)
				{
					command += MakeCombo(i);
				}
				else if (!Combos[i].Delete)
				{
					if (Combos[i].ChangeSize || IsComboChanged(Combos[i]))
					{
						command += ChangeCombo(i);
					}
				}
			}
			// With nothing to change, no edit session is opened.
			if (!string.IsNullOrEmpty(command))
			{
				command = "CreateEditSession " + OrderNum + " " + Guid + "\n" + command + "StopEditSession " + StopEditSessionManagerParam() + "\n";
			}
			var printCommand = string.Empty;
			var newSelected = -1;
			var printPos = 0;
			if (isPrintNeed)
			{
				// Print lists unprinted items that are not pending deletion and not unchosen combo
				// steps.
				printPos = Print(ref newSelected, out printCommand);
			}
			// Cooking priority is recomputed when a printed item was deleted or something was
			// printed.
			if (productChanged || ((isPrintNeed) && (printPos > 0)))
			{
				command = command + SetFinalState(printPos);
			}
			var deleteCommand = string.Empty;
			for (var i = 0; i < Promos.Count; i++)
			{
				// A changed promo sends its slots again and records them in the matching QR entry,
				// which is marked Wait; LoadPromo reads these identifiers when the order is
				// reloaded with the promo empty.
				if (Promos[i].Change)
				{
					command += AddPromoItemsCommand(i, ref comboSelected, ref selected);
                    
					int k = 0;
					for (; k < qrCodes.Count && !String.Equals(qrCodes[k].Code, Promos[i].Code, StringComparison.OrdinalIgnoreCase); k++) { }
					if (k < qrCodes.Count)
					{
						qrCodes[k].Wait = true;
						qrCodes[k].ItemGuids.Clear();
						if (Promos[i].PromoItems.Count > 0)
						{
							qrCodes[k].Empty = Promos[i].PromoItems[0] == -1;
							if (!qrCodes[k].Empty)
							{
								for (var j = 0; j < Promos[i].PromoItems.Count; j++)
								{
									qrCodes[k].ItemGuids.Add(GetItem(Promos[i].PromoItems[j]).Guid);
								}
							}
						}
					}
					else
					{
						log.Warn("QR код промо-акции не найден.");
					}
				}
				else if (Promos[i].Delete)
				{
					deleteCommand += DeletePromoCommand(i);
				}
			}
			// Promo deletions are placed before everything else built so far.
			command = deleteCommand + command;
            log.Debug("Verify the OrderStatus for canceling the bill. {0}", OrderStatus);
		    // For an order in Bill status, any change is preceded by TryCancelBill.
		    if (OrderStatus == OrderStatusTypes.Bill && !string.IsNullOrEmpty(command))
		    {
		        command = TryCancelBillCommand() + command;
		    }
            // Selections are converted last, after every pass that moves them.
            comboSelected = ComboSelectPos(comboSelected);
			selected = SelectPos(selected);
		}

		public string StopEditSessionManagerParam()
		{
			return ExecuteOrderModificationAsManager.ToString();
		}
		
		/// <summary>
		/// Lists sauce entries as the user sees them: every sauce with a positive amount, plus the
		/// without-sauce entry only for the part above the free slots. Counting stops one past
		/// selectedSauce, and when selectedSauce falls within the count, that entry's article and
		/// shown amount are returned. Example: with 2 slots, 1 used and a without-sauce amount of
		/// 1, that entry is not shown because 1 - 1 is not positive.
		/// </summary>
		public int GetItemSauce(int pos, int selectedSauce, out string sauceId, out int sauceAmount)
		{
			var item = GetItem(pos);
			int j = 0;
			int i = 0;
			sauceId = string.Empty;
			sauceAmount = 0;
			for ( ; i < item.Sauces.Count && selectedSauce >= j; i++)
			{
				if (item.Sauces[i].Amount > 0)
				{
					if (item.Sauces[i].Article != settings.Modifiers.WithoutSauceNumber || item.Sauces[i].Amount - (item.MaxSauces - item.CurrentSauces) > 0)
					{
						j++;
					}
				}
			}
			if (selectedSauce < j)
			{
				// The loop advanced past the matching entry, hence i - 1.
				sauceId = GetItem(pos).Sauces[i - 1].Article;
				sauceAmount = GetItem(pos).Sauces[i - 1].Amount;
				if (sauceId == settings.Modifiers.WithoutSauceNumber)
				{
					sauceAmount = sauceAmount - (item.MaxSauces - item.CurrentSauces);
				}
			}
			return j;
		}
                
		/// <summary>
		/// Items are printed as they are added, except in storno or write-off mode, when the print
		/// type is on-the-fly, or when it is first-on-total and a total timestamp is already set.
		/// </summary>
		public bool IsOnFly()
		{
            return !IsStornoOrWriteOff && (settings.Common.PrintType == PrintType.OnFly || settings.Common.PrintType == PrintType.FirstOnTotalAfterOnFly && !string.IsNullOrEmpty(TotalTimeStamp));
		}

		/// <summary>
		/// Removes the selected sauce from multiplier units of the item, where 0 or too large means
		/// all units. A changed copy returns the portions to the without-sauce entry, the rest
		/// become an unchanged copy, and the original is deleted. Promo slots follow the changed
		/// copy; for other items DeletionCountHelper.StartDeletion receives the amount times the
		/// multiplier.
		/// </summary>
		public void ClearSauces(bool isPrintNeed, int pos, int multiplier, int selectedSauce, out string command, ref int comboSelected, ref int selected)
		{
			command = string.Empty;
			selected = pos;
			string sauce;
			int amount;
			if (selectedSauce < GetItemSauce(pos, selectedSauce, out sauce, out amount))
			{
				if (multiplier == 0 || multiplier > GetItem(pos).Amount)
				{
					multiplier = GetItem(pos).Amount;
				}
				var newItem = new InternalItem(GetItem(pos))
				{
					Create = true,
					Amount = multiplier
				};
				newItem.CurrentSauces -= amount;
				newItem.Position = GetItem(pos).Position + "0";
				AddSauce(newItem, sauce, -amount);
				AddSauce(newItem, settings.Modifiers.WithoutSauceNumber, amount);
				Items.Add(newItem);

				selected = PrintedItems.Count + Items.Count - 1;
				var promoId = GetPromoItemId(pos);
				if (promoId != -1)
				{
					ReplacePromoItem(promoId, pos, selected);
				}
                else
                {
                    DeletionCountHelper.StartDeletion(amount * multiplier);
                }

                if (GetItem(pos).Amount - multiplier > 0)
				{
					var newItem2 = new InternalItem(GetItem(pos))
					{
						Create = true,
						Amount = GetItem(pos).Amount - multiplier,
						Position = GetItem(pos).Position + "1"
					};
					Items.Add(newItem2);
				}
				GetItem(pos).Delete = true;
				Compact(true, ref comboSelected, ref selected);
				GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
			}
		}

		/// <summary>
		/// Maps the num-th promo shown to the user to its index, skipping loyalty promos unless
		/// their removal is allowed. Example: [loyalty, normal] with num 0 gives 1. Returns
		/// Promos.Count when there is no such promo.
		/// </summary>
		public int GetPromoId(int num)
		{
			var k = 0;
			while (k < Promos.Count && num >= 0)
			{
				if (num == 0)
				{
					if (!Promos[k].IsLoyalty || settings.DevParams.LoyaltyNumberRemoveAllowed)
					{
						num--;
					}
					else
					{
						k++;
					}
				}
				else
				{
					if (!Promos[k].IsLoyalty || settings.DevParams.LoyaltyNumberRemoveAllowed)
					{
						num--;
					}
					k++;
				}
			}
			return k;
		}

		/// <summary>
		/// Marks the promo deleted and releases its items, selecting the first released item before
		/// Compact and GetCommand.
		/// </summary>
		public void ClearPromo(bool isPrintNeed, int promoId, out string qr, out string command, ref int comboSelected, ref int selected)
		{
			qr = string.Empty;
			command = string.Empty;
			var promo = Promos[promoId];
			if (promo != null)
			{
				qr = promo.Code;
				promo.Delete = true;
				comboSelected = -1;
				selected = -1;
				for (var i = 0; i < promo.PromoItems.Count; i++)
				{
					if (promo.PromoItems[i] != -1)
					{
						if (selected == -1)
						{
							selected = promo.PromoItems[i];
						}
						GetItem(promo.PromoItems[i]).Hidden = false;
						promo.PromoItems[i] = -1;
					}
				}
				Compact(true, ref comboSelected, ref selected);
				GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
			}
		}

		/// <summary>
		/// Returns the last default of the step for the size, or empty strings when none matches.
		/// </summary>
		private void GetDefaultComboItem(InternalComboItem combo, string comboSize, int comboGroup, out string partCode, out string partSize)
		{
			partCode = string.Empty;
			partSize = string.Empty;
			foreach (var item in combo.ComboGroups[comboGroup].Defaults)
			{
				if (item.ComboSize == comboSize)
				{
					partCode = item.ProductArticle;
					partSize = item.ProductSize;
				}
			}
		}

		/// <summary>
		/// selectedSauce indexes a flat list across steps. Each step after the first that is
		/// optional and chosen contributes one entry for the choice itself, followed by that step's
		/// sauce entries from GetItemSauce. Clearing a choice puts the step's default back,
		/// unchosen, through AddPartToCombo; clearing a sauce returns its portions to
		/// without-sauce. The index is lowered past each step until it goes negative.
		/// </summary>
		private void ClearComboItemOrSaucesInParticularCombo(InternalComboItem combo, int selectedSauce, ref int comboSelected)
		{
			for (var i = 0; selectedSauce >= 0 && i < combo.NewComboItems.Count; i++)
			{
				if (combo.NewComboItems[i] != -1)
				{
					var item = GetItem(combo.NewComboItems[i]);
					if (i > 0 && item.CurrentChoose == item.MaxChoose && item.MaxChoose > 0 && item.MinChoose == 0)
					{
						if (selectedSauce == 0)
						{
                            DeletionCountHelper.StartDeletion(combo.Amount);

                            string partCode;
                            string partSize;
                            GetDefaultComboItem(combo, GetComboSize(combo), i, out partCode, out partSize);
							AddPartToCombo(combo, i, partCode, partSize, true, ref comboSelected);
                        }
						selectedSauce--;
					}
					if (selectedSauce >= 0 && item.CurrentChoose == item.MaxChoose)
					{
						string sauceId;
						int sauceAmount;
						var sc = GetItemSauce(combo.NewComboItems[i], selectedSauce, out sauceId, out sauceAmount);
						if (selectedSauce < sc)
						{
                            DeletionCountHelper.StartDeletion(combo.Amount * sauceAmount);
                            GetItem(combo.NewComboItems[i]).CurrentSauces -= sauceAmount;
							AddSauce(GetItem(combo.NewComboItems[i]), sauceId, -sauceAmount);
							AddSauce(GetItem(combo.NewComboItems[i]), settings.Modifiers.WithoutSauceNumber, sauceAmount);
							GetItem(combo.NewComboItems[i]).ChangeSauces = true;
						}
						selectedSauce -= sc;
					}
				}
			}
		}

		/// <summary>
		/// Applies the clear to multiplier units of a combo, where 0 or too large means all units,
		/// by splitting into a copy that is cleared (suffix "0") and an unchanged rest (suffix
		/// "1"); the original is deleted.
		/// </summary>
		public void ClearComboItemOrSauces(bool isPrintNeed, int comboPos, int multiplier, int selectedSauce, out string command, ref int comboSelected, ref int selected)
		{
			command = string.Empty;
			var combo = FindCombo(comboPos);

			InternalComboItem newCombo1 = null;
			InternalComboItem newCombo2 = null;

			selected = -1;

			if (multiplier == 0 || multiplier > combo.Amount)
			{
				multiplier = combo.Amount;
			}

			if (combo.Amount > multiplier)
			{
				var newAmount1 = multiplier;
				var newAmount2 = FindCombo(comboPos).Amount - multiplier;
				if (newAmount1 > 0)
				{
					newCombo1 = new InternalComboItem(combo);
					newCombo1.Create = true;
					newCombo1.Amount = newAmount1;
					for (var i = 0; i < newCombo1.ComboItems.Count; i++)
					{
						if (newCombo1.ComboItems[i] != -1)
						{
							var item = new InternalItem(GetItem(newCombo1.ComboItems[i]));
							item.Create = true;
							item.Amount = newAmount1;
							if (i == 0)
							{
								item.Position = item.Position + "0";
							}
							item.ChangeComment = true;
							Items.Add(item);
							newCombo1.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
						}
						else
						{
							newCombo1.NewComboItems[i] = -1;
						}
					}
					Combos.Add(newCombo1);
					comboSelected = Combos.Count - 1;
					// Clear combo items or sauces here
					ClearComboItemOrSaucesInParticularCombo(newCombo1, selectedSauce, ref comboSelected);
				}
				if (newAmount2 > 0)
				{
					newCombo2 = new InternalComboItem(combo);
					newCombo2.Create = true;
					newCombo2.Amount = newAmount2;
					for (var i = 0; i < newCombo2.ComboItems.Count; i++)
					{
						if (newCombo2.ComboItems[i] != -1)
						{
							var item = new InternalItem(GetItem(newCombo2.ComboItems[i]));
							item.Create = true;
							item.Amount = newAmount2;
							if (i == 0)
							{
								item.Position = item.Position + "1";
							}
							item.ChangeComment = true;
							Items.Add(item);
							newCombo2.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
						}
						else
						{
							newCombo2.NewComboItems[i] = -1;
						}
					}
					Combos.Add(newCombo2);
				}
				combo.Delete = true;
			}
			else
			{
				newCombo1 = new InternalComboItem(combo);
				newCombo1.Create = true;
				for (var i = 0; i < newCombo1.ComboItems.Count; i++)
				{
					if (newCombo1.ComboItems[i] != -1)
					{
						var item = new InternalItem(GetItem(newCombo1.ComboItems[i]));
						item.Create = true;
						if (i == 0)
						{
							item.Position = item.Position + "0";
						}
						item.ChangeComment = true;
						Items.Add(item);
						newCombo1.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
					}
					else
					{
						newCombo1.NewComboItems[i] = -1;
					}
				}
				Combos.Add(newCombo1);
				comboSelected = Combos.Count - 1;
				// Clear combo items or sauces here
				ClearComboItemOrSaucesInParticularCombo(newCombo1, selectedSauce, ref comboSelected);
				combo.Delete = true;
			}
			Compact(true, ref comboSelected, ref selected);
			GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
		}

		/// <summary>
		/// True when the item lists this size among its sizes.
		/// </summary>
		private bool CheckSize(int pos, string sizeType)
		{
			int i = 0;
			for ( ; i < GetItem(pos).Sizes.Count && GetItem(pos).Sizes[i] != sizeType; i++) { }
			return i < GetItem(pos).Sizes.Count && (GetItem(pos).Sizes.Count > 0);
		}

		/// <summary>
		/// Changes the size of one unit: a created copy of one unit gets the new size, the
		/// remaining units become another copy, and the original is deleted. Selection ends on the
		/// last copy added. Nothing happens when the item does not list the size.
		/// </summary>
		public void ChangeSize(
			bool isPrintNeed,
			int pos,
			string sizeType,
			out string command,
			ref int comboSelected,
			ref int selected)
		{
			command = string.Empty;
			selected = pos;
			if (CheckSize(pos, sizeType))
			{
			    var newItem = new InternalItem(GetItem(pos))
			    {
			        Create = true,
			        Amount = 1,
			        Size = sizeType,
			        Position = GetItem(pos).Position + "0"
			    };
			    Items.Add(newItem);
			    selected = PrintedItems.Count + Items.Count - 1;
			    if (GetItem(pos).Amount - 1 > 0)
			    {
			        var newItem2 = new InternalItem(GetItem(pos))
			        {
			            Create = true,
			            Amount = GetItem(pos).Amount - 1,
			            Position = GetItem(pos).Position + "1"
			        };
			        Items.Add(newItem2);
			        selected = PrintedItems.Count + Items.Count - 1;
			    }
			    GetItem(pos).Delete = true;
			    Compact(true, ref comboSelected, ref selected);
			    GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
			}
		}

		/// <summary>
		/// Default means no package or tray, with components and all three Other lists at default;
		/// sauces are not checked.
		/// </summary>
		private bool IsGrillDefault(int pos)
		{
			var result = true;
			var item = GetItem(pos);
			if (item.PackageTray == PackageTrayType.Package || item.PackageTray == PackageTrayType.Tray)
			{
				result = false;
			}
			else
			{
				int i = 0;
				for ( ; i < item.Components.Count && item.Components[i].Amount == item.Components[i].DefaultAmount; i++) { }
				result = i == item.Components.Count;
				for (var j = 0; result && j < 3; j++)
				{
					i = 0;
					for ( ; i < item.Other[j].Count && item.Other[j][i].Amount == item.Other[j][i].DefaultAmount; i++) { }
                    result = i == item.Other[j].Count;
				}
			}
			return result;
		}

		/// <summary>
		/// Replaces a non-default item with a created copy whose components and Other lists are
		/// back at default and whose placement is None; the original is deleted.
		/// </summary>
		public void ClearGrill(
			bool isPrintNeed,
			int pos,
			out string command,
			ref int comboSelected,
			ref int selected)
		{
			command = string.Empty;
			selected = pos;
			if (!IsGrillDefault(pos))
			{
				var newItem = new InternalItem(GetItem(pos))
				{
					Create = true
				};
				foreach (var item in newItem.Components)
				{
					item.Amount = item.DefaultAmount;
				}
				for (var i = 0; i < 3; i++)
				{
					foreach (var item in newItem.Other[i])
					{
					    item.Amount = item.DefaultAmount;
					}
				}
				if (newItem.PackageTray == PackageTrayType.Package || newItem.PackageTray == PackageTrayType.Tray)
				{
					newItem.PackageTray = PackageTrayType.None;
				}
				Items.Add(newItem);
				GetItem(pos).Delete = true;
				selected = PrintedItems.Count + Items.Count - 1;
				Compact(true, ref comboSelected, ref selected);
				GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
			}
		}

        /// <summary>
        /// Copies the whole combo, resetting components, Other lists and placement for the step at
        /// index selectedItem, and reapplying the forbidden modifiers of each item's product found
        /// in any step; the original combo is deleted.
        /// </summary>
        public void ClearComboGrill(
			bool isPrintNeed,
			int comboPos,
			int selectedItem,
			out string command,
			ref int comboSelected,
			ref int selected)
		{
			command = string.Empty;
			var combo = FindCombo(comboPos);
			var newCombo = new InternalComboItem(combo);
			newCombo.Create = true;
			for (var i = 0; i < newCombo.ComboItems.Count; i++)
			{
				if (newCombo.ComboItems[i] != -1)
				{
					var item = new InternalItem(GetItem(newCombo.ComboItems[i]));
					item.Create = true;
					if (i == 0)
					{
						item.Position = item.Position + "0";
					}
					item.ChangeComment = true;
					if (i == selectedItem)
					{
						foreach (var com in item.Components)
						{
							com.Amount = com.DefaultAmount;
						}
						for (var j = 0; j < 3; j++)
						{
							foreach (var oth in item.Other[j])
							{
							    oth.Amount = oth.DefaultAmount;
							}
						}
						if (item.PackageTray == PackageTrayType.Package || item.PackageTray == PackageTrayType.Tray)
						{
							item.PackageTray = PackageTrayType.None;
						}
					}
					var productDto = newCombo.ComboGroups
						.SelectMany(ax => ax.Products)
						.FirstOrDefault(ax => ax.Number == item.Article);
					if (productDto != null && productDto.ForbiddenModifiersCodes.Any())
					{
						item.ApplyForbiddenModifiers(productDto.ForbiddenModifiersCodes);
					}
					Items.Add(item);
					newCombo.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
				}
				else
				{
					newCombo.NewComboItems[i] = -1;
				}
			}
			Combos.Add(newCombo);
			combo.Delete = true;

			Compact(true, ref comboSelected, ref selected);
			GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
		}

		/// <summary>
		/// Compares placement and components with the initial values stored on initial; both items
		/// must list their components in the same order.
		/// </summary>
		private bool IsGrillInitial(int pos, InternalItem initial)
		{
			bool result = true;
			var item = GetItem(pos);
			if (item.PackageTray != initial.InitialPackageTray)
			{
				result = false;
			}
			else
			{
				int i = 0;
				for ( ; i < item.Components.Count && item.Components[i].Amount == initial.Components[i].InitialAmount; i++)
				{
				}
				result = i == item.Components.Count;	
			}
			return result;
		}

		/// <summary>
		/// Restores placement and components from the initial values of current through a created
		/// copy; the original is deleted.
		/// </summary>
		public void CancelGrill(
			bool isPrintNeed,
			int pos,
			InternalItem current,
			out string command,
			ref int comboSelected,
			ref int selected)
		{
			command = string.Empty;
			selected = pos;
			if (!IsGrillInitial(pos, current))
			{
				var newItem = new InternalItem(GetItem(pos))
				{
					Create = true
				};
				for (var i = 0; i < newItem.Components.Count; i++)
				{
					newItem.Components[i].Amount = current.Components[i].InitialAmount;
				}
				newItem.PackageTray = current.InitialPackageTray;
				Items.Add(newItem);
				GetItem(pos).Delete = true;
				selected = PrintedItems.Count + Items.Count - 1;
				Compact(true, ref comboSelected, ref selected);
				GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
			}
		}

		/// <summary>
		/// Copies the whole combo, restoring the step at index selectedItem from the initial
		/// amounts of current; the original combo is deleted.
		/// </summary>
		public void CancelComboGrill(
			bool isPrintNeed,
			int comboPos,
			int selectedItem,
			InternalItem current,
			out string command,
			ref int comboSelected,
			ref int selected)
		{
			command = string.Empty;
			var combo = FindCombo(comboPos);
			var newCombo = new InternalComboItem(combo);
			newCombo.Create = true;
			for (var i = 0; i < newCombo.ComboItems.Count; i++)
			{
				if (newCombo.ComboItems[i] != -1)
				{
					var item = new InternalItem(GetItem(newCombo.ComboItems[i]));
					item.Create = true;
					if (i == 0)
					{
						item.Position = item.Position + "0";
					}
					item.ChangeComment = true;
					if (i == selectedItem)
					{
						item.SetAmountFromInitial(current);
					}
					Items.Add(item);
					newCombo.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
				}
				else
				{
					newCombo.NewComboItems[i] = -1;
				}
			}
			Combos.Add(newCombo);
			combo.Delete = true;

			Compact(true, ref comboSelected, ref selected);
			GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
		}

		/// <summary>
		/// Builds PrintOrderItems for unprinted items that are not pending deletion and are not
		/// unchosen hidden combo steps. Each position is its unified index lowered by the deleted
		/// items before it. Returns how many items were listed; the command is empty when none
		/// qualify. newSelected is lowered by the skipped steps when it lies at or past
		/// Items.Count.
		/// </summary>
		public int Print(ref int newSelected, out string command)
		{
			int n = 0;
			int n2 = 0;
			int n3 = PrintedItems.Count;
			int count = Items.Count;
			command = string.Empty;
			if (count > 0)
			{
			    command = "PrintOrderItems " + OrderNum + " " + Guid + " ";
			    string guid = string.Empty;
			    bool flag = true;
			    int num = 0;
			    int num2 = n3;
			    while (num2 < n3 + count)
			    {
			        InternalItem item = GetItem(num2);
			        if (item.Delete)
			        {
			            num++;
			        }
			        else
			        {
			            if (item.Hidden && item.MaxChoose != 0 && item.CurrentChoose != item.MaxChoose)
			            {
			                n2++;
			            }
			            else
			            {
			                if (flag)
			                {
			                    flag = false;
			                }
			                else
			                {
			                    command += ",";
			                    guid += ",";
			                }
			                command = command + (num2 - num);
			                guid += item.Guid;
			                n++;
			            }
			        }
			        num2++;
			    }
			    command = command + " " + guid + " " + ExecuteOrderModificationAsManager + "\n";
			    if (flag)
			    {
			        command = string.Empty;
			    }
			    else if (newSelected != -1 && newSelected >= Items.Count)
			    {
			        newSelected -= n2;
			    }
				
			}
			return n;
		}

		/// <summary>
		/// Clears Editing on every unprinted item except the one at unified position pos; -1 clears
		/// all of them.
		/// </summary>
		private void ClearEditing(int pos)
		{
			for (var i = 0; i < Items.Count; i++)
			{
				if (pos - PrintedItems.Count != i && Items[i].Editing)
				{
					Items[i].Editing = false;
				}
			}
		}
        
		/// <summary>
		/// Sets the selection, ends editing on other items (or on all of them when clearAll is
		/// set), then rebuilds the commands.
		/// </summary>
		public void Selected(bool isPrintNeed, int comboPos, int pos, bool clearAll, out string command, out int comboSelected, out int selected)
		{
			comboSelected = comboPos;
			selected = pos;
			if (!clearAll)
			{
				ClearEditing(selected);
			}
			else
			{
				ClearEditing(-1);
			}
			Compact(true, ref comboSelected, ref selected);
			GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
		}

		/// <summary>
		/// Counts printed and unprinted entries not removed on the server, ignoring the delivery
		/// stub; entries flagged Delete still count.
		/// </summary>
		public int CountActiveProducts()
		{
			var result = 0;
			for (var i = 0; i < PrintedItems.Count + Items.Count; i++)
			{
				var item = GetItem(i);
				if (!item.Deleted && item.Article != settings.Common.DeliveryDefaultProductStubCode)
				{
					result++;
				}
			}
			return result;
		}

		/// <summary>
		/// True when no active entry remains and at least one item was removed.
		/// </summary>
		public bool IsAllRemoved()
		{
			return CountActiveProducts() == 0 && RemovedItems.Count > 0;
		}
        
		/// <summary>
		/// True when any combo is flagged Delete.
		/// </summary>
		public bool IsComboDeleted()
		{
			var deleted = false;
			foreach (var combo in Combos)
			{
				if (combo.Delete)
				{
					deleted = true;
				}
			}
			return deleted;
		}

		/// <summary>
		/// Delivery orders use a different command name for the same removal.
		/// </summary>
		public string DeleteOrder()
		{
		    var command = IsDeliveryOrder ? "CancelNewDelivery" : "DeleteLastOrder";
		    return command + " " + OrderNum + " " + Guid + "\n";
		}

		/// <summary>
		/// Unsupported types log a warning and return an empty string instead of a command.
		/// </summary>
		public string ChangeOrderType(OrderTypes newOrderType)
		{
			var command = string.Format("ChangeOrderType {0} {1} ", OrderNum, Guid);
			switch (newOrderType)
			{
				case OrderTypes.TakeIn:
					command += settings.OrderTypeNames.InName;
					break;
				case OrderTypes.TakeOut:
					command += settings.OrderTypeNames.OutName;
					break;
				case OrderTypes.DeliveryCourier:
					command += settings.OrderTypeNames.DeliveryByCourierName;
					break;
				case OrderTypes.DeliveryPickup:
					command += settings.OrderTypeNames.DeliveryPickupName;
					break;
				default:
					log.Warn("Unsupported type 'OrderTypes'");
					return string.Empty;
			}

			command += "\n";
			command = "CreateEditSession " + OrderNum + " " + Guid + "\n" + command + "StopEditSession " + StopEditSessionManagerParam() + "\n";
			return command;
		}

		public string DeleteExternalPayment()
		{
			var command = "DeleteAllExternalPaymentItems " + OrderNum + " " + Guid + "\n";
			command = "CreateEditSession " + OrderNum + " " + Guid + "\n" + command + "StopEditSession " + StopEditSessionManagerParam() + "\n";
			return command;
		}

		/// <summary>
		/// Appends a created copy of the combo with fresh item copies at the given amount;
		/// positionAddition is appended to the first step's position.
		/// </summary>
		private void CopyCombo(int comboId, int amount, string positionAddition)
		{
			var newCombo = new InternalComboItem(Combos[comboId]);
			newCombo.Create = true;
			newCombo.Amount = amount;
			newCombo.ChangeAmount = true;
			for (var i = 0; i < newCombo.ComboItems.Count; i++)
			{
				if (newCombo.ComboItems[i] != -1)
				{
					var item = new InternalItem(GetItem(newCombo.ComboItems[i]));
					item.Create = true;
					item.Amount = amount;
					if (i == 0)
					{
						item.Position = item.Position + positionAddition;
					}
					item.ChangeComment = true;
					Items.Add(item);
					newCombo.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
				}
				else
				{
					newCombo.NewComboItems[i] = -1;
				}
			}
			Combos.Add(newCombo);
		}

		/// <summary>
		/// Accepts the product at the step when an active size-map entry for the combo size has an
		/// empty product size or the same product size.
		/// </summary>
		private bool IsComboPartExist(InternalComboItem combo, string comboSize, int comboGroup, string partCode, string partSize)
		{
			bool result = false;
			var i = 0;
			for ( ; i < combo.ComboGroups[comboGroup].Products.Count && combo.ComboGroups[comboGroup].Products[i].Number != partCode; i++) { }
			if (i < combo.ComboGroups[comboGroup].Products.Count)
			{
				foreach (var item in combo.ComboGroups[comboGroup].Products[i].SizeMap)
				{
					if (item.ComboSize == comboSize && item.Active)
					{
						if (string.IsNullOrEmpty(item.ProductSize) || item.ProductSize == partSize)
						{
							result = true;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Changes the size of one combo unit to middle or big. The other units stay in a copy
		/// (suffix "1"). The single unit is rebuilt step by step: unchosen steps get the default, a
		/// chosen item not allowed at the new size gets the nearest allowed size (searching down
		/// from big or up from small) or falls back to the default, and empty steps get their
		/// default step. The original is deleted and the new combo is selected.
		/// </summary>
		public void ChangeCombo(
			bool isPrintNeed,
			int comboPos,
			bool isMiddle,
			ref int comboSelected,
			ref int selected,
			out string command)
		{
			string bigSize;
			if (isMiddle)
			{
				bigSize = settings.Size.Middle;
			}
			else
			{
				bigSize = settings.Size.Big;
			}
			var sizeArray = new List<string> {settings.Size.Small, settings.Size.Middle, settings.Size.Big};
			command = string.Empty;
			var combo = FindCombo(comboPos);
			if (combo.Amount > 1)
			{
				CopyCombo(comboPos, combo.Amount - 1, "1");
			}
			var newCombo = new InternalComboItem(combo);
			newCombo.Amount = 1;
			newCombo.Create = true;
			newCombo.ChangeSize = true;
			for (var i = 0; i < newCombo.ComboItems.Count; i++)
			{
				int defIndex = 0;
				// Default for the new size in this step; "-1" means the step stays empty at that
				// size.
				for ( ; defIndex < newCombo.ComboGroups[i].Defaults.Count && newCombo.ComboGroups[i].Defaults[defIndex].ComboSize != bigSize; defIndex++) { }
				if (defIndex < newCombo.ComboGroups[i].Defaults.Count && newCombo.ComboGroups[i].Defaults[defIndex].ProductArticle != "-1")
				{
					if (newCombo.ComboItems[i] != -1)
					{
						var item = new InternalItem(GetItem(newCombo.ComboItems[i]));
                    
						item.Amount = 1;
						item.Create = true;
						if (i == 0)
						{
							item.Position = item.Position + "0";
							item.ComboSize = bigSize;
							item.ChangeComment = true;
						}
						if (item.CurrentChoose == 0)
						{
							// Replace item by default
							var productCode1 = string.Empty;
							var productSize1 = string.Empty;
							GetDefaultComboItem(combo, bigSize, i, out productCode1, out productSize1);
							item = ReplaceItemInCombo(item, productCode1, productSize1, true, combo.ComboGroups[i]);
						}
						else if (!IsComboPartExist(combo, bigSize, i, item.Article, item.Size))
						{
							// Need conversion
							if (string.IsNullOrEmpty(item.Size))
							{
								var productCode1 = string.Empty;
								var productSize1 = string.Empty;
								GetDefaultComboItem(combo, bigSize, i, out productCode1, out productSize1);
								item.CurrentChoose = 0;
								item = ReplaceItemInCombo(item, productCode1, productSize1, true, combo.ComboGroups[i]);
							}
							else
							{
								int j;
								if (bigSize == settings.Size.Big)
								{
									// For big the largest allowed size is preferred; otherwise the
									// smallest.
									for (j = sizeArray.Count - 1; j >= 0 && !IsComboPartExist(combo, bigSize, i, item.Article, sizeArray[j]); j--) { }
								}
								else
								{
									for (j = 0; j < sizeArray.Count && !IsComboPartExist(combo, bigSize, i, item.Article, sizeArray[j]); j++) { }
								}
								if (0 <= j && j < sizeArray.Count)
								{
									item.Size = sizeArray[j];
									item.ChangeSize = true;
								}
								else
								{
									// Replace item by default
									var productCode1 = string.Empty;
									var productSize1 = string.Empty;
									GetDefaultComboItem(combo, bigSize, i, out productCode1, out productSize1);
									item.CurrentChoose = 0;
									item = ReplaceItemInCombo(item, productCode1, productSize1, true, combo.ComboGroups[i]);
								}
							}
						}
						Items.Add(item);
						newCombo.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
					}
					else
					{
						newCombo.NewComboItems[i] = -1;
						string productCode;
						string productSize;
						GetDefaultComboItem(combo, bigSize, i, out productCode, out productSize);
						if (productCode != "-1")
						{
						    string position;
							// Position and combo code come from the first original step's item;
							// only the first step keeps the position.
							var defaultItem = GetItem(newCombo.ComboItems[0]);
							
							// Add default step
							position = string.Empty;
							if (i == 0)
							{
								position = defaultItem.Position;
							}
							var newItem = AddDefaultStepToCombo(defaultItem.ComboCode, bigSize, 1, i, newCombo.ComboGroups[i], productCode, productSize, position);
							if (newItem != null)
							{
								Items.Add(newItem);
								newCombo.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
							}
						}
					}
				}
				else
				{
					// Replace with default size
					newCombo.NewComboItems[i] = -1;
					string productCode;
					string productSize;
					GetDefaultComboItem(combo, bigSize, i, out productCode, out productSize);
					if (productCode != "-1")
					{
					    string position;
						var defaultItem = GetItem(newCombo.ComboItems[0]);
						
						// Add default step
						position = string.Empty;
						if (i == 0)
						{
							position = defaultItem.Position;
						}
						var newItem = AddDefaultStepToCombo(defaultItem.ComboCode, bigSize, 1, i, newCombo.ComboGroups[i], productCode, productSize, position);
						if (newItem != null)
						{
							Items.Add(newItem);
							newCombo.NewComboItems[i] = PrintedItems.Count + Items.Count - 1;
						}
					}
				}
			}
			Combos.Add(newCombo);
			combo.Delete = true;
			selected = -1;
			comboSelected = Combos.Count - 1;
			Compact(true, ref comboSelected, ref selected);
			GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
		}

		/// <summary>
		/// Size the item may have in the combo's current size: its own size when allowed, otherwise
		/// the nearest allowed size found as in ChangeCombo, or null with a warning.
		/// </summary>
		private string ItemSizeInCombo(InternalItem item, InternalComboItem combo, int groupNum)
		{
			var comboSize = GetComboSize(combo);
			string result = null;
			int i;
			var sizeArray = new List<string> { settings.Size.Small, settings.Size.Middle, settings.Size.Big };
			if (!IsComboPartExist(combo, comboSize, groupNum, item.Article, item.Size))
			{
				if (comboSize == settings.Size.Big)
				{
					for (i = sizeArray.Count - 1; i >= 0 && !IsComboPartExist(combo, comboSize, groupNum, item.Article, sizeArray[i]); i--) { }
				}
				else
				{
					for (i = 0; i < sizeArray.Count && !IsComboPartExist(combo, comboSize, groupNum, item.Article, sizeArray[i]); i++) { }
				}
				if (0 <= i && i < sizeArray.Count)
				{
					result = sizeArray[i];
				}
				else
				{
					log.Warn("Подходящий размер для блюда в комбо не найден.");
				}
			}
			else
			{
				result = item.Size;
			}
			return result;
		}

		/// <summary>
		/// Puts the user's chosen item into step groupNum of a combo being built. A printed item is
		/// hidden and moved into Items first. A single unit is used directly; otherwise one unit is
		/// split off and the item's amount drops by one. The unit takes the step's combo data, is
		/// marked chosen, gets an allowed size and loses forbidden modifiers, and the step's
		/// placeholder item is deleted.
		/// </summary>
		private void ChangeItemInCreatedCombo(InternalComboItem combo, int groupNum, int itemPos, string[] itemForbiddens)
		{
			if (IsPrinted(itemPos))
			{
				GetItem(itemPos).SetHidden();
				itemPos = MoveItem(itemPos);
			}
			var item = GetItem(itemPos);
			if (item.Amount == 1)
			{
				item.SetHidden();
				var comboItem = GetItem(combo.ComboItems[groupNum]);
				item.ComboSize = comboItem.ComboSize;
				item.ComboCode = comboItem.ComboCode;
				item.ChooseName = comboItem.ChooseName;
				item.MinChoose = comboItem.MinChoose;
				item.CurrentChoose = 1;
				item.MaxChoose = comboItem.MaxChoose;
				if (groupNum == 0)
				{
					item.Position = comboItem.Position;
				}
				item.ChangeComment = true;
				if (!string.IsNullOrEmpty(item.Size))
				{
					var itemSize = ItemSizeInCombo(item, combo, groupNum);
					if (!IsSameSize(item.Size, itemSize))
					{
						item.Size = itemSize;
						item.ChangeSize = true;
					}
				}
				item.RemoveForbiddenModifiers(itemForbiddens);
				combo.NewComboItems[groupNum] = itemPos;
			}
			else
			{
				var newItem = new InternalItem(item);
				newItem.Create = true;
				newItem.SetHidden();
				newItem.Amount = 1;
				var comboItem = GetItem(combo.ComboItems[groupNum]);
				newItem.ComboSize = comboItem.ComboSize;
				newItem.ComboCode = comboItem.ComboCode;
				newItem.ChooseName = comboItem.ChooseName;
				newItem.MinChoose = comboItem.MinChoose;
				newItem.CurrentChoose = 1;
				newItem.MaxChoose = comboItem.MaxChoose;
				if (groupNum == 0)
				{
					newItem.Position = comboItem.Position;
				}
				newItem.ChangeComment = true;
				if (!string.IsNullOrEmpty(newItem.Size))
				{
					var itemSize = ItemSizeInCombo(newItem, combo, groupNum);
					if (!IsSameSize(newItem.Size, itemSize))
					{
						newItem.Size = itemSize;
						newItem.ChangeSize = true;
					}
				}
				newItem.RemoveForbiddenModifiers(itemForbiddens);
				Items.Add(newItem);
				combo.NewComboItems[groupNum] = PrintedItems.Count + Items.Count - 1;
				item.Amount = item.Amount - 1;
				item.ChangeAmount = true;
			}
			GetItem(combo.ComboItems[groupNum]).Delete = true;
		}

		/// <summary>
		/// Lists candidate items for a step. For each product with an active size entry for the
		/// combo size, or with no combo size, every live, visible, undiscounted item of that
		/// product without forbidden modifiers is listed. Names are upper-cased with a size
		/// abbreviation for the small, middle and big settings; positions and forbidden codes are
		/// filled in parallel.
		/// </summary>
		public void SelectItemsForComboStep(InternalComboItem combo, int groupNum, ref List<string> names, ref List<int> positions, ref List<string[]> positionsForbiddens)
		{
			int i, j, k;
			var serverItems = PrintedItems.Count + Items.Count;
			var comboSize = GetComboSize(combo);
			names.Clear();
			positions.Clear();
			positionsForbiddens.Clear();
			for (i = 0; i < combo.ComboGroups[groupNum].Products.Count; i++)
			{
				j = 0;
				for ( ; j < combo.ComboGroups[groupNum].Products[i].SizeMap.Count && (!combo.ComboGroups[groupNum].Products[i].SizeMap[j].Active ||
					(combo.ComboGroups[groupNum].Products[i].SizeMap[j].ComboSize != null && combo.ComboGroups[groupNum].Products[i].SizeMap[j].ComboSize != comboSize)); j++)
				{
				}
				if (j < combo.ComboGroups[groupNum].Products[i].SizeMap.Count)
				{
					for (k = 0; k < serverItems; k++)
					{
						string result;
						InternalItem item;
						if (k < PrintedItems.Count)
						{
							if (!PrintedItems[k].Deleted && !PrintedItems[k].Delete && !PrintedItems[k].Hidden &&
								!PrintedItems[k].IsDiscountApplied && PrintedItems[k].Article == combo.ComboGroups[groupNum].Products[i].Number &&
								!PrintedItems[k].ContainsAnyModifier(combo.ComboGroups[groupNum].Products[i].ForbiddenModifiersCodes))
							{
								item = PrintedItems[k];
								result = item.Name.ToUpper();
								if (!string.IsNullOrEmpty(item.Size))
								{
									if (result[result.Length - 1] != ' ')
									{
										result += " ";
									}
									if (item.Size == settings.Size.Small)
									{
										result += "МАЛ";
									}
									else if (item.Size == settings.Size.Middle)
									{
										result += "СР";
									}
									else if (item.Size == settings.Size.Big)
									{
										result += "БОЛ";
									}
								}
								names.Add(result);
								positions.Add(k);
								positionsForbiddens.Add(combo.ComboGroups[groupNum].Products[i].ForbiddenModifiersCodes);
							}
						}
						if (PrintedItems.Count <= k && k < serverItems && !Items[k - PrintedItems.Count].Hidden && !Items[k - PrintedItems.Count].Delete &&
							!Items[k - PrintedItems.Count].IsDiscountApplied && Items[k - PrintedItems.Count].Article == combo.ComboGroups[groupNum].Products[i].Number &&
							!Items[k - PrintedItems.Count].ContainsAnyModifier(combo.ComboGroups[groupNum].Products[i].ForbiddenModifiersCodes))
						{
							item = Items[k - PrintedItems.Count];
							result = item.Name.ToUpper();
							if (!string.IsNullOrEmpty(item.Size))
							{
								if (result[result.Length - 1] != ' ')
								{
									result += " ";
								}
								if (item.Size == settings.Size.Small)
								{
									result += "МАЛ";
								}
								else if (item.Size == settings.Size.Middle)
								{
									result += "СР";
								}
								else if (item.Size == settings.Size.Big)
								{
									result += "БОЛ";
								}
							}
							names.Add(result);
							positions.Add(k);
							positionsForbiddens.Add(combo.ComboGroups[groupNum].Products[i].ForbiddenModifiersCodes);
						}
					}
				}
			}
		}

		/// <summary>
		/// Step-by-step builder for the last combo, which must have an amount of 1. Each call
		/// places itemPos into the current step and then advances: steps that need a choice and
		/// have one candidate are filled automatically, and with stopAtChoose the walk stops at the
		/// first step with several candidates, returning their names joined by ';' in
		/// chooseItemStr. After the last step makeCombo becomes false. makeComboStep carries the
		/// progress between calls.
		/// </summary>
		public void MakeCreatedCombo(
			bool stopAtChoose,
			bool isPrintNeed,
			int itemPos,
			string[] itemForbiddens,
			ref bool makeCombo,
			ref int makeComboStep,
			ref List<string> chooseNames,
			ref List<int> choosePositions,
			ref List<string[]> choosePositionsForbiddens,
			ref string chooseItemStr,
			ref int comboSelected,
			ref int selected,
			out string command)
		{
			chooseItemStr = string.Empty;
			command = string.Empty;
			if (Combos.Count > 0 && Combos[Combos.Count - 1].Amount == 1)
			{
				var combo = Combos[Combos.Count - 1];
				if (makeComboStep == 0)
				{
					selected = -1;
					comboSelected = Combos.Count - 1;
				}
				var choose = false;
				if (combo.ComboItems[makeComboStep] != -1)
				{
					var comboItem = GetItem(combo.ComboItems[makeComboStep]);
					if (itemPos != -1 && comboItem != null)
					{
						// A step already fully chosen is kept when stopAtChoose is set.
						if (comboItem.CurrentChoose < comboItem.MaxChoose || !stopAtChoose)
						{
							ChangeItemInCreatedCombo(combo, makeComboStep, itemPos, itemForbiddens);
						}
					}
					makeComboStep++;
					// Without stopAtChoose the walk runs to the end and only remembers that some
					// step had several candidates.
					while (makeComboStep < combo.ComboGroups.Count && (string.IsNullOrEmpty(chooseItemStr) || !stopAtChoose))
					{
						if (combo.ComboItems[makeComboStep] != -1)
						{
							comboItem = GetItem(combo.ComboItems[makeComboStep]);
							if (comboItem != null)
							{
								if (comboItem.CurrentChoose == 0 || !stopAtChoose && comboItem.MinChoose == 1 && comboItem.CurrentChoose == 1)
								{
									SelectItemsForComboStep(combo, makeComboStep, ref chooseNames, ref choosePositions, ref choosePositionsForbiddens);
									// With no candidates the step keeps its placeholder; with
									// exactly one, that candidate is placed.
									if (choosePositions.Count < 2)
									{
										if (choosePositions.Count == 1)
										{
											ChangeItemInCreatedCombo(combo, makeComboStep, choosePositions[0], choosePositionsForbiddens[0]);
										}
										makeComboStep++;
										continue;
									}
									else
									{
										chooseItemStr = string.Join(";", chooseNames);
										choose = true;
										if (stopAtChoose)
										{
											continue;
										}
										else
										{
											makeComboStep++;
											continue;
										}
									}
								}
							}
							makeComboStep++;
						}
						else
						{
							makeComboStep++;
						}
					}
				}
				else
				{
					makeComboStep++;
				}
				if (makeComboStep == combo.ComboGroups.Count)
				{
					Compact(stopAtChoose || !choose, ref comboSelected, ref selected);
					makeCombo = false;
				}
				Compact(true, ref comboSelected, ref selected);
				GetCommand(isPrintNeed, out command, ref comboSelected, ref selected);
			}
			else
			{
				makeCombo = false;
			}
		}

		/// <summary>
		/// Sets one order data key in its own edit session.
		/// </summary>
		public string SetOrderExternalData(string key, string value, bool isPublic = false)
		{
			var command = string.Format("SetOrderExternalData {0} {1} {2} {3} {4}\n", OrderNum, Guid, isPublic, key, value);
			command = "CreateEditSession " + OrderNum + " " + Guid + "\n" + command + "StopEditSession " + StopEditSessionManagerParam() + "\n";
			return command;
		}

		/// <summary>
		/// The value is the cash number and register flag joined by '_'.
		/// </summary>
		public string AddMobileOrderCallLock(string cashNumber, bool isConfigWithCashRegister)
		{
			var command = string.Format("AddOrderExternalData {0} {1} {2} {3}_{4} {5}\n", OrderNum, Guid, "MobileOrderCallLock", cashNumber,
				isConfigWithCashRegister, true);
			command = "CreateEditSession " + OrderNum + " " + Guid + "\n" + command + "StopEditSession " + StopEditSessionManagerParam() + "\n";
			return command;
		}
		
		public string CheckIfOpenPossible(string cashNumber)
		{
			var command = "AddOrderExternalData " + OrderNum + " " + Guid + " PaymentLock " + cashNumber + " " +
			              true + "\n"; // true - временный параметр
			command = "CreateEditSession " + OrderNum + " " + Guid + "\n" + command + "StopEditSession " + StopEditSessionManagerParam() + "\n";
			return command;
		}
		
		public string DeletePaymentLock()
		{
			var command = "DeleteOrderExternalData " + OrderNum + " " + Guid + " PaymentLock\n";
			command = "CreateEditSession " + OrderNum + " " + Guid + "\n" + command + "StopEditSession " + StopEditSessionManagerParam() + "\n";
			return command;
		}

		public string DeleteMobileOrderCallLock()
		{
			var command = string.Format("DeleteOrderExternalData {0} {1} {2}\n", OrderNum, Guid, "MobileOrderCallLock");
			command = "CreateEditSession " + OrderNum + " " + Guid + "\n" + command + "StopEditSession " + StopEditSessionManagerParam() + "\n";
			return command;
		}

		private int CountSaucesTypes(int comboPos)
		{
			var result = 0;
			var combo = FindCombo(comboPos);
			var comboGroups = combo.GetGroups(GetOldComboSize(combo));
			foreach (var i in comboGroups)
			{
				var itemId = combo.ComboItems[i];
				if (itemId != -1)
				{
					var item = GetItem(itemId);
					if (item.CurrentChoose == item.MaxChoose && item.MaxChoose > 0 && item.MinChoose == 0)
					{
						result++;
					}
					for (var j = 0; j < item.Sauces.Count; j++)
					{
						if (item.Sauces[j].Amount > 0)
						{
							if (item.Sauces[j].Article != settings.Modifiers.WithoutSauceNumber || item.Sauces[j].Amount - (item.MaxSauces - item.CurrentSauces) > 0)
							{
								result++;
							}
						}
					}
				}
			}
			return result;
		}

		internal bool IsSomeComboItemChoosed(int comboPos)
        {
			return CountSaucesTypes(comboPos) > 0;
        }

		/// <summary>
		/// Unlike SetOrderExternalData, the command is not wrapped in an edit session.
		/// </summary>
		public string SetKitchenOrderExternalData(string key, string value, bool isPublic = false)
		{
			return string.Format("SetKitchenOrderExternalData {0} {1} {2} {3} {4}\n", OrderNum, Guid, isPublic, key, value);
		}
	}
}
