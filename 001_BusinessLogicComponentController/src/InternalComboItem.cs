using System;
using System.Collections.Generic;
using InterComponentContracts.Dto.Combo;

namespace BusinessLogicComponent.Controller
{
  /// <summary>
  /// Содержит базовые данные для работы с комбо-блюдами и комбо-наборами
  /// </summary>
  public class InternalComboItem
  {
    /// <summary>
    /// ComboItems - корзины комбо-блюд. Для каждого степа своя корзина
    /// </summary>
    public List<int> ComboItems;
    // используется только для покомбо-нового расчета
    public List<int> NewComboItems;

    public string Code { get; set; }

    public int Amount { get; set; }

    public int Price { get; set; }

    // Критерии необходимости удаления товара из чека

    // При работе с методом сервера SetAmountInOrder, если переданный пользователем 
    // amount = 0 для комбо-набора, но его корзина не пуста - тогда он будет помечен на удаление
    public bool Delete { get; set; }

    // В метод сервера SetAmountInOrder пришли данные для того, чтобы очистить комбо-набор.
    // То есть это намеренное действие пользователя. Например, сам пользователь изменил количество
    // товаров в наборе до нуля в order. Тогда будет установлен этот флаг ManuallyDelete - и набор будет удален
    public bool ManuallyDelete { get; set; }

    // Признак, что количество комбо-наборов изменилось. То есть пользователь своими действиями
    // изменил количество. Это событие необходимо, если очищение комбо-набора пришло 
    // не вместе с изменением количество, то есть только количество не меняем - не пересчитываем цену и т.д.
    public bool ChangeAmount { get; set; }

    // Признак, что размер комбо-набора изменился. То есть вместо малого комбо-набора
    // создан средний. Это событие необходимо, если очищение комбо-набора пришло 
    // не вместе с изменением size, то есть только size не меняем - не пересчитываем цену и т.д.
    public bool ChangeSize { get; set; }

    // Признак, что комбо-набор может быть автоматически создан в food-off Jarvis
    // Для CreateNewComboSetIfAvailable
    // По умолчанию = false, то есть не автосоздание. Обычно уже есть пользовательское создание
    public bool Create { get; set; }

    // Идентификатор комбо-набора - при обычном создания GUID.Empty, при создании из Jarvis - не Empty
    public string ComboGuid { get; set; }

    // Информация об обязательных групах для разных размеров
    public List<ComboGroupDto> ComboGroups;

    // Информация о размерах блюд в комбо-наборе
    public List<ComboSizeWithPriceDto> ComboSizeWithPrice;

    /// <summary>
    /// Конструктор, ничего не удаляем
    /// </summary>
    public InternalComboItem(string comboGuid)
    {
      ComboItems = new List<int> ();
      NewComboItems = new List<int> ();
      ComboGroups = new List<ComboGroupDto> ();
      ComboGuid = comboGuid;
    }

    /// <summary>
    /// Конструктор, копирования
    /// </summary>
    public InternalComboItem (InternalComboItem comboItem)
    {
      ComboItems = new List<int>();
      NewComboItems = new List<int>();
      ComboGroups = new List<ComboGroupDto>();
      ComboGuid = comboItem.ComboGuid;
      Code = comboItem.Code;
      Amount = comboItem.Amount;
      Price = comboItem.Price;
      Delete = comboItem.Delete;
      ManuallyDelete = comboItem.ManuallyDelete;
      ChangeAmount = comboItem.ChangeAmount;
      ChangeSize = comboItem.ChangeSize;
      for (int i = 0; i < comboItem.ComboItems.Count; i++)
      {
        ComboItems.Add(comboItem.ComboItems[i]);
        // Assumes NewComboItems is at least as long as ComboItems; a shorter list throws here.
        NewComboItems.Add(comboItem.NewComboItems[i]);
      }
      // Groups and sizes are shared with the source, so changes to these lists show up in both
      // objects; the empty list made above is replaced.
      ComboGroups = comboItem.ComboGroups;
      ComboSizeWithPrice = comboItem.ComboSizeWithPrice;
    }

    /// <summary>
    /// Конструктор, изначальное заполнение для создания нового комбо-набора при нажатии на кнопку "Комбо"
    /// </summary>
    public InternalComboItem(string code, List<ComboGroupDto> comboGroups, List<ComboSizeWithPriceDto> comboSizeWithPrice)
    {
      ComboItems = new List<int>();
      NewComboItems = new List<int>();
      // An empty GUID marks a combo created by the user rather than created automatically.
      ComboGuid = Guid.Empty.ToString("D");
      Code = code;
      // A new combo starts with one set and a price of zero; the price is set later.
      Amount = 1;
      Price = 0;
      Delete = false;
      ManuallyDelete = false;
      ChangeAmount = false;
      ChangeSize = false;
      ComboGroups = comboGroups;
      ComboSizeWithPrice = comboSizeWithPrice;
    }

    // Проверяет, есть ли комбо-размер в итерации i
    private bool IsComboSizeExist(int step, string comboSize)
    {
      int pos = 0;
      for (; (pos < ComboGroups[step].Defaults.Count) && (ComboGroups[step].Defaults[pos].ComboSize != comboSize); pos++) ;
      // A size with no default entry in the group counts as present; it is absent only when its
      // default article is "-1".
      return ((pos == ComboGroups[step].Defaults.Count) || (ComboGroups[step].Defaults[pos].ProductArticle != "-1"));
    }

    /// <summary>
    /// Есть ли блюдо по заданным ограничениям AvailableInSizes
    /// </summary>
    /// <param name="availableSizes">Возможные размеры для добавления</param>
    /// <param name="comboSize">Размер добавляемого комбо-блюда</param>
    /// <returns>true - блюдо доступно для этого размера</returns>
    public bool IsSizeAvailable(List<string> availableSizes, string comboSize)
    {
      bool result = false;
      // An empty size list means there is no restriction, so every size is allowed.
      if (availableSizes.Count > 0)
      {
        foreach (string size in availableSizes)
        {
          if (size == comboSize)
          {
            result = true;
            break;
          }
        }
      }
      else
      {
        // В запросы размеры не указаны - считаем, что все размеры доступны
        result = true;
      }

      return result;
    }
    /// <summary>
    /// Получить все доступные индексы групп по заданному размеру
    /// </summary>
    public List<int> GetGroups(string comboSize)
    {
      List<int> groupList = new List<int>();

      bool isComboSize = false;
      // ******************************************************************************
      // Проверяем, есть ли ComboSize (не Груб), Если есть - то размер доступен
      // ******************************************************************************
      foreach (ComboSizeWithPriceDto itemComboSize in ComboSizeWithPrice)
      {
        if (itemComboSize.ComboSizeName == comboSize)
        {
          isComboSize = true;
        }
      }

      // A size not listed in ComboSizeWithPrice yields an empty list, whatever the groups allow.
      // ComboSizeWithPrice must not be null, or the loop above throws.
      if (isComboSize)
      {
        for (int i = 0; i < ComboGroups.Count; i++)
        {
          if ((IsSizeAvailable(ComboGroups[i].AvailableInSizes, comboSize)) &&
            (IsComboSizeExist(i, comboSize)))
          {
            // Group indexes are added in ascending order, e.g. with three groups and only group 1
            // excluding the size, the result is [0, 2].
            groupList.Add(i);
          }
        }
      }


      return groupList;
    }
  }
}
