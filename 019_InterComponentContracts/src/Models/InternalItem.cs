/*
 * Builds an editable copy of an order line, either from a saved order item or from a menu product.
 * Its modifier groups are split into sauces, grill components and three "other" lists by matching
 * group names against configured names, and each list is then sorted by parent fast code and then
 * fast code. Sauce and choice limits, position, combo code, combo size and package or tray are
 * parsed from a semicolon-separated comment. Editing works by saving amounts into InitialAmount
 * and then restoring or copying amounts between two items whose modifier lists line up index by
 * index, as the copy constructor gives. Flags such as ChangeSauces and ChangeModificators record
 * which parts changed.
 */
using System.Collections.Generic;
using System.Linq;
using Entities.Enums;
using InterComponentContracts.Dto.Order;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

namespace InterComponentContracts.Models;

public class InternalItem
{
    /// <summary>
    /// The building and copy constructors create exactly this many inner lists in Other, and the
    /// amount-transfer methods index Other from 0 up to this count.
    /// </summary>
    public const int OtherAmount = 3;
    
    /// <summary>
    /// Set only by the two building constructors. It stays null for items made by the copy
    /// constructor or the parameterless constructor.
    /// </summary>
    private readonly Settings settings;

    public string Article { get; set; }
    public string Guid { get; set; }
    public int Amount { get; set; }
    public string Name { get; set; }
    public bool Deleted { get; set; }
    public bool Hidden { get; set; }

    public int FastCode { get; set; }
    public int ParentFastCode { get; set; }
    public int OriginalCost { get; set; }
    public int Cost { get; set; }
    public bool IsDiscountApplied { get; set; }

    public string Size { get; set; }
    public string InitialSize { get; set; }
    public List<string> Sizes { get; set; }

    public string Comment { get; set; }

    public int MinSauces { get; set; }
    public int CurrentSauces { get; set; }
    public int MaxSauces { get; set; }

    public string ChooseName { get; set; }
    public int MinChoose { get; set; }
    public int CurrentChoose { get; set; }
    public int MaxChoose { get; set; }

    public string Position { get; set; }
    public string ComboCode { get; set; }
    public string ComboSize { get; set; }

    public PackageTrayType InitialPackageTray { get; set; }
    public PackageTrayType PackageTray { get; set; }

    public List<InternalModificator> Sauces { get; set; }
    public List<InternalModificator> Components { get; set; }
    public List<List<InternalModificator>> Other { get; set; }

    public bool ChangeAmount { get; set; }
    public bool ChangeSauces { get; set; }
    public bool ChangeModificators { get; set; }
    public bool ChangeSize { get; set; }
    public bool ChangeComment { get; set; }
    public bool Delete { get; set; }
    public bool ManuallyDelete { get; set; }
    public bool Create { get; set; }
    public bool Editing { get; set; }
    
    public List<PropertyDto> Properties { get; set; }
    
    /// <summary>
    /// Копирует составной модификатор в список
    /// </summary>
    /// <param name="productsAndCombos"></param>
    /// <param name="partGroup">Составной модификатор</param>
    /// <param name="partsList">Список</param>
    private void CopyParts(ProductsAndCombos productsAndCombos, GroupModifierDto partGroup,
        List<InternalModificator> partsList)
    {
        // Each part becomes a new InternalModificator, whose parent fast code is looked up in
        // productsAndCombos by article.
        foreach (var child in partGroup.Parts)
        {
            var itm = new InternalModificator(productsAndCombos, child, settings);
            partsList.Add(itm);
        }
    }

    /// <summary>
    /// Копирует список модификаторв в список
    /// </summary>
    /// <param name="target">Целевой список</param>
    /// <param name="source">Исходный список</param>
    private void Copy(List<InternalModificator> target, List<InternalModificator> source)
    {
        foreach (var itm in source)
        {
            // Uses the modificator copy constructor, so the target list gets distinct objects and
            // changing an amount there leaves the source list untouched.
            target.Add(new InternalModificator(itm));
        }
    }

    /// <summary>
    /// Сортирует модификаторы
    /// </summary>
    /// <param name="x">Первый модификатор</param>
    /// <param name="y">Второй модификатор</param>
    /// <returns>Результат сравнения модификаторов</returns>
    private int Compare(InternalModificator x, InternalModificator y)
    {
        // Orders by ParentFastCode and then by FastCode, so (1,5) comes before (2,0) and (2,3)
        // before (2,7). Equal pairs return 0, and List.Sort is not stable, so their relative order
        // may vary.
        if (x.ParentFastCode < y.ParentFastCode)
            return -1;
        if (x.ParentFastCode > y.ParentFastCode)
            return 1;
        if (x.FastCode < y.FastCode)
            return -1;
        if (x.FastCode > y.FastCode)
            return 1;
        return 0;
    }

    /// <summary>
    /// Извлекает данные из коментария
    /// </summary>
    /// <param name="comment">Комментарий</param>
    private void GetCommentData(string comment)
    {
        // Resets every comment-derived value first, so a key that is absent from the comment
        // leaves the default and not an older value.
        MinSauces = 0;
        CurrentSauces = 0;
        MaxSauces = 0;

        ChooseName = string.Empty;
        MinChoose = 0;
        CurrentChoose = 0;
        MaxChoose = 0;

        Position = string.Empty;
        ComboCode = string.Empty;
        ComboSize = string.Empty;
        
        if (!string.IsNullOrEmpty(comment))
        {
            // The comment is read as "key=value" pairs separated by ';'. Empty pieces, such as
            // those from a trailing ';', are skipped.
            var parts = comment.Split(';');
            foreach (var p in parts)
            {
                if (!string.IsNullOrEmpty(p))
                {
                    var inner = p.Split('=');

                    // The sauce value must be "min/current/max": "1/0/3" gives MinSauces 1,
                    // CurrentSauces 0 and MaxSauces 3. int.Parse throws on a missing or
                    // non-numeric part. A known key with no '=' throws when inner[1] is read.
                    if (inner[0] == "Соусы")
                    {
                        var data = inner[1].Split('/');
                        MinSauces = int.Parse(data[0]);
                        CurrentSauces = int.Parse(data[1]);
                        MaxSauces = int.Parse(data[2]);
                    }
                    else if (inner[0] == "Позиция")
                    {
                        Position = inner[1];
                    }
                    else if (inner[0] == "Место")
                    {
                        // Only the two recognised values change PackageTray. Any other value keeps
                        // the value the constructor set from the properties.
                        if (inner[1] == "Пакет")
                            PackageTray = PackageTrayType.Package;
                        else if (inner[1] == "Поднос")
                            PackageTray = PackageTrayType.Tray;
                    }
                    else if (inner[0] == "Код")
                    {
                        ComboCode = inner[1];
                    }
                    else if (inner[0] == "Размер")
                    {
                        ComboSize = inner[1];
                    }
                    else if (inner.Length > 1)
                    {
                        //выбор блюда подмены или размер четверти пиццы
                        var data = inner[1].Split('/');
                        // Any other key with a value is taken as a choice only when the value has
                        // at least three slash-separated integers. For example,
                        // "Extra%20cheese=0/1/2" sets ChooseName "Extra cheese" with min 0,
                        // current 1 and max 2. Values that fail TryParse are ignored, and a later
                        // valid choice overwrites an earlier one.
                        if (data.Length >= 3 && int.TryParse(data[0], out var min) &&
                            int.TryParse(data[1], out var current) && int.TryParse(data[2], out var max))
                        {
                            // Only the "%20" sequence is turned into a space; other percent
                            // sequences stay as written.
                            ChooseName = inner[0].Replace("%20", " ");
                            MinChoose = min;
                            CurrentChoose = current;
                            MaxChoose = max;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike the other constructors, this one leaves Other with no inner lists and settings null.
    /// Code that indexes Other[0] to Other[2] needs the inner lists added first.
    /// </summary>
    public InternalItem()
    {
        Sauces = new List<InternalModificator>();
        Components = new List<InternalModificator>();
        Other = new List<List<InternalModificator>>();

        Sizes = new List<string>();

        MinSauces = 0;
        CurrentSauces = 0;
        MaxSauces = 0;

        ChooseName = string.Empty;
        MinChoose = 0;
        CurrentChoose = 0;
        MaxChoose = 0;

        Position = string.Empty;
        ComboCode = string.Empty;
        ComboSize = string.Empty;

        Name = string.Empty;

        Properties = new List<PropertyDto>();
    }

    /// <summary>
    /// Создает элемент для дальнейшего редактирования
    /// </summary>
    /// <param name="productsAndCombos"></param>
    /// <param name="itemDto">Продукт из сохраненного заказа</param>
    /// <param name="settings">Настройки</param>
    public InternalItem(ProductsAndCombos productsAndCombos, ItemDto itemDto, Settings settings)
    {
        this.settings = settings;
        
        Sauces = new List<InternalModificator>();
        Components = new List<InternalModificator>();
        Other = new List<List<InternalModificator>>();

        Sizes = new List<string>();

        // Null comments become empty here. GetCommentData receives the raw DTO comment and handles
        // null or empty itself.
        Comment = itemDto.Comment ?? string.Empty;

        Article = itemDto.Article ?? string.Empty;
        Guid = itemDto.Id.ToString();
        Amount = itemDto.Amount;
        if (!string.IsNullOrEmpty(itemDto.Name))
        {
            Name = itemDto.Name;
        }
        else
        {
            Name = string.Empty;
        }
        Deleted = itemDto.Deleted;

        FastCode = itemDto.FastCode;
        // The parent fast code comes from the catalog lookup by article, not from the DTO, and is
        // the first sort key used by Compare.
        ParentFastCode = productsAndCombos.GetParentFastCode(itemDto.Article);

        OriginalCost = itemDto.Cost;
        Cost = itemDto.ResultSum;

        // True whenever the listed cost and the resulting sum differ. For example, Cost 250 with
        // ResultSum 200 gives true, and a ResultSum above Cost also gives true.
        IsDiscountApplied = itemDto.Cost != itemDto.ResultSum;

        Size = string.Empty;
        InitialSize = string.Empty;
        // Available sizes are looked up only for sized items. Otherwise Sizes stays an empty list
        // and Size and InitialSize stay empty.
        if (!string.IsNullOrWhiteSpace(itemDto.Size))
        {
            Size = itemDto.Size;
            InitialSize = itemDto.Size;
            Sizes = productsAndCombos.GetAvailableSizes(itemDto.Article);
        }

        // Becomes Undefined if any property has the configured package/tray id, and None
        // otherwise. The comment parsed below can then set Package or Tray.
        PackageTray = PackageTrayType.None;
        foreach (var prop in itemDto.Properties)
        {
            if (prop.Id == settings.Common.PackageTrayOptionName)
            {
                PackageTray = PackageTrayType.Undefined;
            }
        }

        // ToList gives a new list, so adding or removing entries in Properties does not change the
        // DTO's list.
        Properties = itemDto.Properties.ToList();

        GetCommentData(itemDto.Comment);

        // The snapshot is taken after comment parsing, so the initial value already includes a
        // package or tray chosen in the comment.
        InitialPackageTray = PackageTray;

        // The three inner lists are created before group matching so that Other[0], Other[1] and
        // Other[2] exist as targets.
        for (var i = 0; i < OtherAmount; i++)
        {
            var lst = new List<InternalModificator>();
            Other.Add(lst);
        }

        // Groups are matched by exact name. A group matching no configured name is dropped. Two
        // groups with the same matching name both land in the same list.
        foreach (var group in itemDto.PartGroups)
        {
            if (group.Name == settings.Modifiers.SaucesModificatorName)
            {
                CopyParts(productsAndCombos, group, Sauces);
            }
            else if (group.Name == settings.Modifiers.GrillModificatorName)
            {
                CopyParts(productsAndCombos, group, Components);
            }
            else if (group.Name == settings.Modifiers.OtherModificatorName1)
            {
                CopyParts(productsAndCombos, group, Other[0]);
            }
            else if (group.Name == settings.Modifiers.OtherModificatorName2)
            {
                CopyParts(productsAndCombos, group, Other[1]);
            }
            else if (group.Name == settings.Modifiers.OtherModificatorName3)
            {
                CopyParts(productsAndCombos, group, Other[2]);
            }
        }

        // Sorting after all groups are copied gives each list a fixed order. The index-by-index
        // amount methods rely on that order when items are built from the same data.
        Sauces.Sort((x, y) => Compare(x, y));
        Components.Sort((x, y) => Compare(x, y));
        for (int i = 0; i < OtherAmount; i++)
            Other[i].Sort((x, y) => Compare(x, y));
    }

    /// <summary>
    /// Создает элемент для дальнейшего редактирования
    /// </summary>
    /// <param name="productsAndCombos"></param>
    /// <param name="code">Код продукта</param>
    /// <param name="size">Размер продукта</param>
    /// <param name="productDto">Продукт из меню</param>
    /// <param name="settings">Настройки</param>
    public InternalItem(ProductsAndCombos productsAndCombos, string code, string size, ProductDto productDto,
        Settings settings)
    {
        // Builds a new, unsaved line from a menu product with amount 1, no Guid and zero costs. No
        // comment is parsed, so the sauce and choice counts stay 0, and ChooseName, Position,
        // ComboCode and ComboSize stay null.
        this.settings = settings;

        Sauces = new List<InternalModificator>();
        Components = new List<InternalModificator>();
        Other = new List<List<InternalModificator>>();

        Sizes = new List<string>();

        Comment = string.Empty;

        Article = code;
        Guid = string.Empty;
        Amount = 1;
        Name = string.Empty;
        Deleted = false;

        FastCode = 0;
        ParentFastCode = 0;

        OriginalCost = 0;
        Cost = 0;

        IsDiscountApplied = false;

        Size = size;
        // InitialSize stays empty while Size holds the requested size, so the two differ until
        // SetInitialAmount records the baseline.
        InitialSize = string.Empty;

        PackageTray = PackageTrayType.None;
        foreach (var prop in productDto.Properties)
        {
            if (prop.Id == settings.Common.PackageTrayOptionName)
            {
                PackageTray = PackageTrayType.Undefined;
            }
        }

        InitialPackageTray = PackageTray;

        for (var i = 0; i < OtherAmount; i++)
        {
            var lst = new List<InternalModificator>();
            Other.Add(lst);
        }

        foreach (var group in productDto.ModifiersData)
        {
            if (group.Name == settings.Modifiers.SaucesModificatorName)
            {
                CopyParts(productsAndCombos, group, Sauces);
            }
            else if (group.Name == settings.Modifiers.GrillModificatorName)
            {
                CopyParts(productsAndCombos, group, Components);
            }
            else if (group.Name == settings.Modifiers.OtherModificatorName1)
            {
                CopyParts(productsAndCombos, group, Other[0]);
            }
            else if (group.Name == settings.Modifiers.OtherModificatorName2)
            {
                CopyParts(productsAndCombos, group, Other[1]);
            }
            else if (group.Name == settings.Modifiers.OtherModificatorName3)
            {
                CopyParts(productsAndCombos, group, Other[2]);
            }
        }

        Sauces.Sort((x, y) => Compare(x, y));
        Components.Sort((x, y) => Compare(x, y));
        for (int i = 0; i < OtherAmount; i++)
            Other[i].Sort((x, y) => Compare(x, y));

        Properties = productDto.Properties.ToList();
    }

    /// <summary>
    /// Копирует элемент
    /// </summary>
    /// <param name="item">Исходный элемент</param>
    public InternalItem(InternalItem item)
    {
        // Copies scalar values and flags, then rebuilds the modifier lists with fresh modificator
        // objects. ChangeComment, Editing and settings are not copied.
        Article = item.Article;
        Guid = item.Guid;
        Amount = item.Amount;
        Name = item.Name;
        Deleted = item.Deleted;
        Hidden = item.Hidden;
        ManuallyDelete = item.ManuallyDelete;

        FastCode = item.FastCode;
        ParentFastCode = item.ParentFastCode;

        OriginalCost = item.OriginalCost;
        Cost = item.Cost;
        IsDiscountApplied = item.IsDiscountApplied;

        Size = item.Size;
        InitialSize = item.InitialSize;
        // Assigns the same list reference, so both items see any change made to Sizes.
        Sizes = item.Sizes;

        Comment = item.Comment;

        MinSauces = item.MinSauces;
        CurrentSauces = item.CurrentSauces;
        MaxSauces = item.MaxSauces;

        ChooseName = item.ChooseName;
        MinChoose = item.MinChoose;
        CurrentChoose = item.CurrentChoose;
        MaxChoose = item.MaxChoose;

        ComboCode = item.ComboCode;
        ComboSize = item.ComboSize;

        Position = item.Position;

        InitialPackageTray = item.InitialPackageTray;
        PackageTray = item.PackageTray;

        Sauces = new List<InternalModificator>();
        Components = new List<InternalModificator>();
        Other = new List<List<InternalModificator>>();

        ChangeAmount = item.ChangeAmount;
        ChangeSauces = item.ChangeSauces;
        ChangeModificators = item.ChangeModificators;
        ChangeSize = item.ChangeSize;
        Delete = item.Delete;
        Create = item.Create;

        // A new list holding the same entries, so adding or removing properties on the copy leaves
        // the source's list as it was.
        Properties = item.Properties.ToList();
        
        for (var i = 0; i < OtherAmount; i++)
        {
            var lst = new List<InternalModificator>();
            Other.Add(lst);
        }

        // Copy keeps the source order, so each of the copy's lists lines up index by index with
        // the source, as SetAmountFromInitial and CopyAmounts require.
        Copy(Sauces, item.Sauces);
        Copy(Components, item.Components);
        for (int i = 0; i < OtherAmount; i++)
            Copy(Other[i], item.Other[i]);
    }

    /// <summary>
    /// Устанавливает изначальное количество для модификаторив списка
    /// </summary>
    /// <param name="lst">Список</param>
    private void SetListInitialAmount(List<InternalModificator> lst)
    {
        foreach (var item in lst)
        {
            item.InitialAmount = item.Amount;
        }
    }

    /// <summary>
    /// Устанавливает изначальное количество для модификаторов
    /// </summary>
    public void SetInitialAmount()
    {
        // Records the current package/tray, size and every modificator's amount as the baseline
        // that SetAmountFromInitial later restores.
        InitialPackageTray = PackageTray;
        InitialSize = Size;

        SetListInitialAmount(Sauces);
        SetListInitialAmount(Components);
        for (int i = 0; i < OtherAmount; i++)
            SetListInitialAmount(Other[i]);
    }

    /// <summary>
    /// Восстанавливает количество  у модификаторв из списка
    /// </summary>
    /// <param name="lst">Целевой список</param>
    /// <param name="fromLst">Исходный список</param>
    private void SetListAmountFromInitial(List<InternalModificator> lst, List<InternalModificator> fromLst)
    {
        // Pairs modificators by position, so fromLst must have at least as many entries as lst or
        // indexing throws.
        for (int i = 0; i < lst.Count; i++)
        {
            lst[i].Amount = fromLst[i].InitialAmount;
        }
    }

    /// <summary>
    /// Восстанавливает количество у модификаторов
    /// </summary>
    /// <param name="current">Элемент, из которого берется количество</param>
    public void SetAmountFromInitial(InternalItem current)
    {
        // Restores this item from another item's baseline, such as resetting an edited copy from
        // the original. If current.Sauces[0].InitialAmount is 1 and this Sauces[0].Amount is 3, it
        // becomes 1. CurrentChoose and CurrentSauces are not restored here.
        PackageTray = current.InitialPackageTray;
        Size = current.InitialSize;

        SetListAmountFromInitial(Sauces, current.Sauces);
        SetListAmountFromInitial(Components, current.Components);
        for (var i = 0; i < OtherAmount; i++)
            SetListAmountFromInitial(Other[i], current.Other[i]);
    }

    /// <summary>
    /// Копирует количество у модификаторв из списка
    /// </summary>
    /// <param name="target">Целевой список</param>
    /// <param name="source">Исходный список</param>
    private void CopyListAmounts(List<InternalModificator> target, List<InternalModificator> source)
    {
        for (int i = 0; i < target.Count; i++)
        {
            target[i].Amount = source[i].Amount;
        }
    }

    /// <summary>
    /// Копирует количество у модификаторов
    /// </summary>
    /// <param name="itm">Исходный элемента для копирования</param>
    public void CopyAmounts(InternalItem itm)
    {
        // Copies the edited state, including the current choice and sauce counts, but not the
        // InitialAmount values. CopyInitialAmounts transfers those separately, with the same index
        // pairing.
        PackageTray = itm.PackageTray;
        Size = itm.Size;
        CurrentChoose = itm.CurrentChoose;
        CurrentSauces = itm.CurrentSauces;

        CopyListAmounts(Sauces, itm.Sauces);
        CopyListAmounts(Components, itm.Components);
        for (var i = 0; i < OtherAmount; i++)
            CopyListAmounts(Other[i], itm.Other[i]);
    }

    /// <summary>
    /// Копирует изначальное количество у модификаторв из списка
    /// </summary>
    /// <param name="target">Целевой список</param>
    /// <param name="source">Исходный список</param>
    private void CopyListInitialAmounts(List<InternalModificator> target, List<InternalModificator> source)
    {
        // Index pairing again: source must be at least as long as target.
        for (int i = 0; i < target.Count; i++)
        {
            target[i].InitialAmount = source[i].InitialAmount;
        }
    }

    /// <summary>
    /// Копирует изначальное количество у модификаторов
    /// </summary>
    /// <param name="itm">Исходный элемента для копирования</param>
    public void CopyInitialAmounts(InternalItem itm)
    {
        CopyListInitialAmounts(Sauces, itm.Sauces);
        CopyListInitialAmounts(Components, itm.Components);
        for (var i = 0; i < OtherAmount; i++)
            CopyListInitialAmounts(Other[i], itm.Other[i]);
    }

    /// <summary>
    /// Обрабатывает запрещенные модификаторы
    /// </summary>
    /// <param name="forbiddModList">Список артикулов запрещенных модификаторов</param>
    public void ApplyForbiddenModifiers(string[] forbiddModList)
    {
        // Forbidden modifiers are locked at zero by setting their minimum, maximum and amount to
        // 0. A match among sauces raises ChangeSauces, and a match in any other list raises
        // ChangeModificators. Unlike RemoveForbiddenModifiers, CurrentSauces is left unchanged.
        for (int i = 0; i < Sauces.Count; i++)
        {
            var itm = Sauces[i];
            if (forbiddModList.Contains(itm.Article))
            {
                itm.MaximumAmount = 0;
                itm.MinimumAmount = 0;
                itm.Amount = 0;
                ChangeSauces = true;
            }
        }

        for (int i = 0; i < Components.Count; i++)
        {
            var itm = Components[i];
            if (forbiddModList.Contains(itm.Article))
            {
                itm.MaximumAmount = 0;
                itm.MinimumAmount = 0;
                itm.Amount = 0;
                ChangeModificators = true;
            }
        }

        // Walks however many inner lists Other holds, not a fixed OtherAmount, so it also works
        // when Other is empty.
        for (int pass = 0; pass < Other.Count; pass++)
        {
            var group = Other[pass];
            for (int i = 0; i < group.Count; i++)
            {
                var itm = group[i];
                if (forbiddModList.Contains(itm.Article))
                {
                    itm.MaximumAmount = 0;
                    itm.MinimumAmount = 0;
                    itm.Amount = 0;
                    ChangeModificators = true;
                }
            }
        }
    }

    /// <summary>
    /// Удаляет запрещенные модификаторы
    /// </summary>
    /// <param name="forbiddModList">Список артикулов запрещенных модификаторов</param>
    public void RemoveForbiddenModifiers(string[] forbiddModList)
    {
        // Zeroes only the amount and keeps the limits, so the modifier stays selectable. For
        // sauces CurrentSauces drops by the removed amount: 3 with a forbidden sauce at amount 2
        // becomes 1. The change flag is raised even when the amount was already 0.
        for (int i = 0; i < Sauces.Count; i++)
        {
            var itm = Sauces[i];
            if (forbiddModList.Contains(itm.Article))
            {
                CurrentSauces -= itm.Amount;
                itm.Amount = 0;
                ChangeSauces = true;
            }
        }

        for (int i = 0; i < Components.Count; i++)
        {
            var itm = Components[i];
            if (forbiddModList.Contains(itm.Article))
            {
                itm.Amount = 0;
                ChangeModificators = true;
            }
        }

        for (int pass = 0; pass < Other.Count; pass++)
        {
            var group = Other[pass];
            for (int i = 0; i < group.Count; i++)
            {
                var itm = group[i];
                if (forbiddModList.Contains(itm.Article))
                {
                    itm.Amount = 0;
                    ChangeModificators = true;
                }
            }
        }
    }

    /// <summary>
    /// Устанавливает признак скрытого продукта
    /// </summary>
    public void SetHidden()
    {
        // Hiding a line also clears its discount flag.
        Hidden = true;
        IsDiscountApplied = false;
    }
    
    /// <summary>
    /// Возвращает массив всех модификаторов
    /// </summary>
    /// <returns>Возвращает список всех модификаторов товара</returns>
    public string[] GetModifiersCodes()
    {
        // Only modificators with a positive amount contribute, in the order sauces, components,
        // then each Other list. Each such modificator adds its article once, so repeated articles
        // can appear.
        return Sauces.Where(sauce => sauce.Amount > 0)
            .Concat(Components.Where(component => component.Amount > 0))
            .Concat(Other.SelectMany(group => group.Where(modifier => modifier.Amount > 0)))
            .Select(modifier => modifier.Article)
            .ToArray();
    }

    /// <summary>
    /// Проверяет наличие модификаторов с кодами из списка кодов модификаторов
    /// </summary>
    /// <param name="modifiersForCheck">Список кодов модификаторов для проверки</param>
    /// <returns>Возвращает true, если какой-либо модификатор из списка присутсвует в товаре</returns>
    public bool ContainsAnyModifier(string[] modifiersForCheck)
    {
        // Returns false early for an empty check list or an item with no chosen modifiers.
        // Otherwise articles are compared by exact ordinal match.
        if (modifiersForCheck.Length == 0) return false;

        var itemModifierCodes = GetModifiersCodes();
        if (itemModifierCodes.Length == 0) return false;

        return itemModifierCodes.Any(s => modifiersForCheck.Contains(s, System.StringComparer.Ordinal));
    }
}
