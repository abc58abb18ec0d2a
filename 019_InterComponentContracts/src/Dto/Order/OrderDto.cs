/*
 * Carries the state of one order between components as an immutable record whose properties are
 * set only at initialization. It replaces the record's generated value equality with a
 * hand-written Equals that checks fields one by one and returns false at the first mismatch. A
 * matching GetHashCode mixes the same fields with the multiply-by-397-and-XOR pattern. Collections
 * are compared and hashed through the ListSequenceEqual and GetListHashCode helpers instead of
 * List's own reference equality. A record's == and != operators call Equals, so they use these
 * checks too, as do hash-based collections keyed by an order.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Entities.Enums;
using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Dto.Promo.InternalDto;
using InterComponentContracts.Dto.Tables;

namespace InterComponentContracts.Dto.Order;

/// <summary>
/// Sealed, so Equals needs no EqualityContract check: an OrderDto can only ever be compared with an
/// instance of exactly this type.
/// </summary>
public sealed record OrderDto
{
    public int OrderNumber { get; init; }

    public Guid Id { get; init; }

    /// <summary>
    /// Each list property starts as an empty list, so a default-constructed instance can be
    /// compared and hashed without any list being null. An initializer that sets the list replaces
    /// that default.
    /// </summary>
    public List<ItemDto> Items { get; init; } = new();

    public List<ItemDto> RemovedItems { get; init; } = new();
    
    public List<OrderComboDto> Combos { get; init; } = new();
    
    public OrderLoyaltyDataDto? LoyaltyData { get; init; }
    
    public List<OrderComboDto> RemovedCombos { get; init; } = new();
    
    public List<ItemDto> PrintedItems { get; init; } = new();
    
    public List<PaymentDto> UnFiscalizedPayments { get; init; } = new();

    public List<PaymentDto> FiscalizedLocallyPayments { get; init; } = new();
    
    public int Total { get; init; }
    
    public string? Comment { get; init; }

    public List<TablesDto> Tables { get; init; } = new();

    public string? TotalTimeStamp { get; init; }
    
    public string? IsTotalScreenLast { get; init; }

    public AutoOrderStatusTypes AutoOrderStatus { get; init; }
    
    public string PosState { get; init; } = string.Empty;

    public string? ReceiptPhone { get; init; }

    public string? ReceiptEmail { get; init; }

    public DateTime? SaveTime { get; init; }

    public string? SkipCar { get; init; }

    //с вью заказов
    public string? ExternalNumber { get; init; }
    
    public string? OriginName { get; init; }

    public int Revision { get; init; }

    public OrderTypes OrderType { get; init; }

    public OrderStatusTypes Status { get; init; }

    public int CookingPriority { get; init; }
    
    public GroupOrderDto? GroupOrderData { get; init; }

    public DateTime OpenTime { get; init; }
    
    public bool IsFiscalizedBeforePayment { get; init; }
    
    public DateTime? NonFiscalReceiptPrintTime { get; init; }
    
    public bool IsCancelledMobileOrderByTimeOut { get; init; }


    /// <summary>
    /// A field added to the record is ignored here until it gets its own check. Revision is not
    /// compared, so the controller skips a newer revision whose content is unchanged; the hash
    /// leaves it out too.
    /// </summary>
    public bool Equals(OrderDto? other)
    {
        // A null argument is never equal. This also makes the record's == operator return false
        // when only the right side is null.
        if (other is null)
        {
            return false;
        }

        // The same instance short-circuits to true without walking any list.
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // The number and Id are checked before the lists, so orders that differ in either are
        // rejected before any list is walked.
        if (OrderNumber != other.OrderNumber)
        {
            return false;
        }

        if (Id != other.Id)
        {
            return false;
        }

        // If ListSequenceEqual reports a difference for any list, the orders are unequal whatever
        // the remaining fields hold.
        if (!Items.ListSequenceEqual(other.Items))
        {
            return false;
        }

        if (!RemovedItems.ListSequenceEqual(other.RemovedItems))
        {
            return false;
        }

        if (!Combos.ListSequenceEqual(other.Combos))
        {
            return false;
        }

        // Static object.Equals: two nulls count as equal, and null against a value is unequal.
        // Otherwise the loyalty object's own Equals decides.
        if (!Equals(LoyaltyData, other.LoyaltyData))
        {
            return false;
        }

        if (!RemovedCombos.ListSequenceEqual(other.RemovedCombos))
        {
            return false;
        }

        if (!PrintedItems.ListSequenceEqual(other.PrintedItems))
        {
            return false;
        }

        if (!UnFiscalizedPayments.ListSequenceEqual(other.UnFiscalizedPayments))
        {
            return false;
        }
        
        if (!FiscalizedLocallyPayments.ListSequenceEqual(other.FiscalizedLocallyPayments))
        {
            return false;
        }

        if (Total != other.Total)
        {
            return false;
        }

        // String operators compare by ordinal value and treat two nulls as equal, so a null
        // comment and an empty comment differ.
        if (Comment != other.Comment)
        {
            return false;
        }

        if (!Tables.ListSequenceEqual(other.Tables))
        {
            return false;
        }

        if (TotalTimeStamp != other.TotalTimeStamp)
        {
            return false;
        }

        if (IsTotalScreenLast != other.IsTotalScreenLast)
        {
            return false;
        }
        
        if (AutoOrderStatus != other.AutoOrderStatus)
        {
            return false;
        }
        
        if (PosState != other.PosState)
        {
            return false;
        }

        if(ReceiptPhone != other.ReceiptPhone)
        {
            return false;
        }
        
        if(ReceiptEmail != other.ReceiptEmail)
        {
            return false;
        }
        
        // Lifted comparison on nullable DateTime: two nulls are equal, and null against a value is
        // unequal. Two values compare by DateTime equality.
        if(SaveTime != other.SaveTime)
        {
            return false;
        }
        
        if(NonFiscalReceiptPrintTime != other.NonFiscalReceiptPrintTime)
        {
            return false;
        }

        if (SkipCar != other.SkipCar)
        {
            return false;
        }
        
        //с вью заказов
        if (ExternalNumber  != other.ExternalNumber)
        {
            return false;
        }
        
        if (OriginName  != other.OriginName)
        {
            return false;
        }
        
        if (OrderType != other.OrderType)
        {
            return false;
        }

        if (Status != other.Status)
        {
            return false;
        }

        if (CookingPriority != other.CookingPriority)
        {
            return false;
        }
        
        // Same null handling as LoyaltyData; two non-null values are compared by GroupOrderData's
        // own Equals.
        if(!Equals(GroupOrderData, other.GroupOrderData))
        {
            return false;
        }

        if (OpenTime != other.OpenTime)
        {
            return false;
        }
        
        if (IsCancelledMobileOrderByTimeOut != other.IsCancelledMobileOrderByTimeOut)
        {
            return false;
        }
        
        if (IsFiscalizedBeforePayment != other.IsFiscalizedBeforePayment)
        {
            return false;
        }

        // Reached only when every check above has passed.
        return true;
    }
    
    public override int GetHashCode()
    {
        // unchecked lets the repeated multiplication by 397 wrap around on overflow instead of
        // throwing if the project compiles in a checked context.
        unchecked
        {
            // Multiplication binds tighter than XOR, so each step is (previous * 397) ^ next; for
            // OrderNumber 2 the first step gives 794 ^ Id.GetHashCode(). Null references
            // contribute 0, a null nullable DateTime also hashes to 0, and enums enter as their
            // int values. Equal orders get equal hashes as long as the list helpers and nested
            // types hash consistently with their own equality.
            return (((((((((((((((((((((((((((((OrderNumber * 397 ^ Id.GetHashCode()) * 397 ^
                                                     Items.GetListHashCode()) * 397 ^
                                                    RemovedItems.GetListHashCode()) * 397 ^
                                                   Combos.GetListHashCode()) * 397 ^
                                                  (LoyaltyData != null ? LoyaltyData.GetHashCode() : 0)) * 397 ^
                                                 RemovedCombos.GetListHashCode()) * 397 ^
                                                PrintedItems.GetListHashCode()) * 397 ^
                                               UnFiscalizedPayments.GetListHashCode()) * 397 ^ 
                                              FiscalizedLocallyPayments.GetListHashCode()) * 397 ^  Total) * 397 ^
                                            (Comment != null ? Comment.GetHashCode() : 0)) * 397 ^
                                           Tables.GetListHashCode()) * 397 ^
                                          (TotalTimeStamp != null ? TotalTimeStamp.GetHashCode() : 0)) * 397 ^
                                         (IsTotalScreenLast != null ? IsTotalScreenLast.GetHashCode() : 0)) * 397 ^
                                        (int)AutoOrderStatus) * 397 ^ 
                                        PosState.GetHashCode()) * 397 ^
                                        (ReceiptPhone != null ? ReceiptPhone.GetHashCode() : 0)) * 397 ^
                                        (ReceiptEmail != null ? ReceiptEmail.GetHashCode() : 0)) * 397 ^
                                        SaveTime.GetHashCode()) * 397 ^ 
                                        NonFiscalReceiptPrintTime.GetHashCode()) * 397 ^
                                        (SkipCar != null ? SkipCar.GetHashCode() : 0)) * 397 ^
                                        (ExternalNumber != null ? ExternalNumber.GetHashCode() : 0)) * 397 ^
                                        (OriginName != null ? OriginName.GetHashCode() : 0)) * 397 ^
                                        (int)OrderType) * 397 ^ 
                                        (int)Status) * 397 ^ 
                                        CookingPriority) * 397 ^ 
                                        (GroupOrderData != null ? GroupOrderData.GetHashCode() : 0)) * 397 ^
                                        OpenTime.GetHashCode()) * 397 ^
                                        IsFiscalizedBeforePayment.GetHashCode()) * 397 ^
                                        IsCancelledMobileOrderByTimeOut.GetHashCode();
        }
    }
}
