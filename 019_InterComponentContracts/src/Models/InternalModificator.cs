/*
 * Holds one editable modifier of an order line: its article, name, fast codes, current, initial,
 * default, minimum and maximum amounts, price, cost and a SmartGrill flag. It is built from an
 * order or menu DTO, with the parent fast code looked up in the catalog, or copied from another
 * instance so that edits to the copy leave the source unchanged.
 */
using InterComponentContracts.Dto.Order;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

namespace InterComponentContracts.Models;

public class InternalModificator
{
    public string Article { get; set; }
    public string Name { get; set; }

    public int FastCode { get; set; }
    public int ParentFastCode { get; set; }

    public int Amount { get; set; }
    /// <summary>
    /// InternalItem.SetAmountFromInitial restores Amount from this baseline, and
    /// InternalItem.SetInitialAmount refreshes it.
    /// </summary>
    public int InitialAmount { get; set; }
    public int DefaultAmount { get; set; }
    public int MinimumAmount { get; set; }
    public int MaximumAmount { get; set; }
    public int Price { get; set; }
    public int Cost { get; set; }
    
    public bool SmartGrill { get; set; }

    /// <summary>
    /// Sets only Name; Article stays null and every number stays 0.
    /// </summary>
    public InternalModificator()
    {
        Name = string.Empty;
    }

    /// <summary>
    /// Создает модификатор для дальнейшего редактирования
    /// </summary>
    /// <param name="productsAndCombos"></param>
    /// <param name="child">Модификатор из сохраненного заказа</param>
    /// <param name="settings">Настройки</param>
    public InternalModificator(ProductsAndCombos productsAndCombos, ChildModifierBaseDto child, Settings settings)
    {
        Article = child.Article;
        if (!string.IsNullOrEmpty(child.Name))
        {
            Name = child.Name;
        }
        else
        {
            Name = string.Empty;
        }

        FastCode = child.FastCode;
        ParentFastCode = productsAndCombos.GetParentFastCode(child.Article);

        Amount = child.Amount;
        // Amount and InitialAmount start equal, so a newly built modifier counts as unchanged.
        InitialAmount = child.Amount;
        DefaultAmount = child.DefaultAmount;
        MinimumAmount = child.MinimumAmount;
        MaximumAmount = child.MaximumAmount;
        Price = child.Price;
        Cost = child.Cost;
        SmartGrill = false;
        
        // Only the first property whose id matches the configured SmartGrill name is used. The
        // flag is true only when that property's value equals the configured enabled value. The
        // early return is possible because this loop is the constructor's last step.
        foreach(var prop in child.Properties)
        {
            if(prop.Id == settings.Modifiers.SmartGrillName)
            {
                SmartGrill = prop.Value == settings.Modifiers.SmartGrillEnabled;
                return;
            }
        }
    }

    /// <summary>
    /// Копирует модификатор
    /// </summary>
    /// <param name="itm">Исходный модификатор</param>
    public InternalModificator(InternalModificator itm)
    {
        Article = itm.Article;
        Name = itm.Name;

        FastCode = itm.FastCode;
        ParentFastCode = itm.ParentFastCode;

        Amount = itm.Amount;
        InitialAmount = itm.InitialAmount;
        DefaultAmount = itm.DefaultAmount;
        MinimumAmount = itm.MinimumAmount;
        MaximumAmount = itm.MaximumAmount;
        Price = itm.Price;
        Cost = itm.Cost;
        SmartGrill = itm.SmartGrill;
    }
}
