using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller
{
  /// <summary>
  /// Класс загружается из файла xml (данные о блюдах комбо и комбо-наборах) и определяет сколько позиций в каждом комбо-наборе.
  /// </summary>
  public class ComboSteps
  {
    /// <summary>
    /// Список из загруженных степов
    /// </summary>
    private readonly List<StepInfo> comboSteps = new List<StepInfo>();
    /// <summary>
    /// Список с загруженными экранами
    /// </summary>
    private readonly XElement loadedScreens;
    /// <summary>
    /// Конструктор класса, загружающий из файла Блюда комбо и комбо-наборов
    /// </summary>
    public ComboSteps(XElement loadedScreens, XElement loadedCodes)
    {
      // The screen tree is stored before the codes are parsed; later lookups read it, and the
      // parse itself does not.
      this.loadedScreens = loadedScreens;
      ProcessLoadedCodes(loadedCodes);
    }

    /// <summary>
    /// Добавление шага в класс
    /// </summary>
    private void AddComboStep (string comboCode, string comboSize, string stepNumber, string stepName)
    {
      // A step attribute that is missing or not an integer makes the additional entry be skipped
      // with no error.
      if (int.TryParse(stepNumber, out int comboStep))
      {
        // The XML step numbers start at 1 and are stored starting at 0, so step="1" becomes
        // comboStep 0 and SearchStepName(..., 0, ...) finds it.
        StepInfo stepInfo = new StepInfo(comboCode, comboSize, comboStep - 1, stepName);
        comboSteps.Add(stepInfo);
      }
    }
    /// <summary>
    /// Анализирует комбо кнопки вида <btn> <code comboSize="" isCombo="1">КодКомбо</code> <additional step="1">как записать доп позицию 1</additional> </btn>
    /// </summary>
    /// <param name="comboElement"></param>
    private void ProcessComboButton(XElement comboElement, string comboCode, string comboSize)
    {
      var additionalElements = comboElement.Elements("additional");
      foreach (var ae in additionalElements)
      {
        // A missing step attribute gives null here, which the parse in AddComboStep rejects.
        AddComboStep(comboCode, comboSize, ae.Attribute("step")?.Value, ae.Value);
      }
    }

    /// <summary>
    /// Загружаем из файла Блюда комбо и комбо-наборов
    /// </summary>
    /// <param name="loadedCodes"></param>
    private void ProcessLoadedCodes(XElement loadedCodes)
    {
      //Коды товаров или комбо наборов  для вставки в чек
      var buttonsElements = loadedCodes.Elements("btn");
      foreach (var elem in buttonsElements)
      {
        XElement codeElement = elem.Element("code");
        if (codeElement != null)
        {
          string iscomboValue = codeElement.Attribute("isCombo")?.Value;
          // Only buttons whose code element has isCombo exactly "1" build steps; "true" or a
          // missing attribute are ignored.
          if (iscomboValue == "1")
          {
            string comboCode = codeElement.Value;
            // The size may be null when the attribute is absent, and it is then matched only
            // against a null size.
            string comboSize = codeElement.Attribute("comboSize")?.Value;
            ProcessComboButton(elem, comboCode, comboSize);
          }
        }
      }
    }

    /// <summary>
    /// Служебная функция - добавление одного комбо-блюда в комбо-набор
    /// </summary>
    /// <returns></returns>
    private bool IsCodeSizeStepEqual (string comboCode, string comboSize, int comboStep, int pos)
    {
      return (comboSteps[pos].comboCode == comboCode) && (comboSteps[pos].comboSize == comboSize) && (comboSteps[pos].comboStep == comboStep);
    }

    /// <summary>
    /// Поиск имени экрана степа для нужного товара / размера / шага
    /// </summary>
    /// <param name="stepScreenName">Найденное имя экрана степа</param>
    /// <returns></returns>
    public bool SearchStepName (string comboCode, string comboSize, int step, out string stepScreenName)
    {
      int i;
      // Linear search; the first matching entry wins, so a duplicate code/size/step later in the
      // file is never returned.
      for (i = 0; (i < comboSteps.Count) && !IsCodeSizeStepEqual(comboCode, comboSize, step, i); i++) ;
      if (i < comboSteps.Count)
      {
        stepScreenName = comboSteps[i].stepScreenName;
      }
      else
      {
        // On a miss the name is empty rather than null, so callers can use it without a null
        // check.
        stepScreenName = string.Empty;
      }
      return (i < comboSteps.Count);
    }

    /// <summary>
    /// Ищет имя экрана в переданном экране
    /// </summary>
    /// <returns>true - если есть экран с таким именем, иначе - false</returns>
    public bool IsAdditionalScreen(string name)
    {
      // Screen names are compared case-sensitively, and only AdditionalPanel elements count.
      return loadedScreens.Elements(ScreenSystemId.additional.ToString()).FirstOrDefault(x => x.Attribute("name")?.Value == name) != null;
    }

    /// <summary>
    /// Поиск товара в массиве товаров
    /// </summary>
    /// <param name="productsArray">Массив товаров, времи поиска</param>
    /// <param name="name">Товар, который ищем в массиве</param>
    /// <param name="pos">Позиция, найденного товара</param>
    /// <returns>true - если товар найден, иначе - false</returns>
    private bool IsProductExist(string[] productsArray, string name, out int pos)
    {
      pos = 0;
      // Product names match regardless of case, e.g. "Cola" matches "COLA"; on a miss pos ends
      // equal to the array length.
      while((pos < productsArray.Length) && (productsArray[pos].ToUpper() != name.ToUpper()))
      {
        pos++;
      }
      return (pos < productsArray.Length);
    }

    /// <summary>
    /// Отмечает все товары как найденные в подменю
    /// </summary>
    /// <returns></returns>
    private void MarkProductsFromSubScreen(string[] productsArray, bool[] productsFound, string subScreenName)
    {
      //Найдем нужный экран
      XElement subScreen = loadedScreens.Elements(ScreenSystemId.additional.ToString()).FirstOrDefault(x => x.Attribute("name")?.Value == subScreenName);
      if (subScreen != null)
      {
        //Обходим все кнопки (товары на экране)
        var buttonsElements = subScreen.Elements("btn");

        foreach (var elem in buttonsElements)
        {
          //Есть ли такой товар в нашем наборе
          if ((elem.Value != "Выход") && IsProductExist(productsArray, elem.Value, out int pos))
          {
            //Нашли товар из второго степа (пота - подменю)
            productsFound[pos] = true;
          }
        }
      }
    }

    /// <summary>
    /// Отмечает все товары как найденные на экране.
    /// </summary>
    /// <returns></returns>
    private void MarkAllProductsFromScreen(XElement additionalScreen, string[] productsArray, bool[] productsFound)
    {
      //Обходим все кнопки (товары на экране)
      var buttonsElements = additionalScreen.Elements("btn");
      foreach (var elem in buttonsElements)
      {
        string element = elem.Value;

        //Нашли пустую кнопку - ничего не делаем
        if (!string.IsNullOrEmpty(element) && IsAdditionalScreen(element))
        {
          //Бывают пустые кнопки - просто квадратик, что-то на них нарисовано
          //Если кнопка не пустая и на ней есть подменю, то просматриваем подменю
          MarkProductsFromSubScreen(productsArray, productsFound, element);
        }
        else
        {
          //Есть ли такой товар в нашем наборе
          if (IsProductExist(productsArray, element, out int pos))
          {
            //Нашли товар из второго степа (пота - на экране)
            productsFound[pos] = true;
          }
        }
      }
    }

    /// <summary>
    /// Добавляет дополнительный товар (некоторые товары набора не найдены)
    /// </summary>
    /// <returns>Дополнительный товар на экране, либо пустая строка</returns>
    private string AdditionalProduct(string[] productsArray, bool[] productsFound, ref int additionalProduct)
    {
      string result = string.Empty;
      //Идем по товарам пока не найдем ненайденный
      while ((additionalProduct < productsFound.Length) && productsFound[additionalProduct])
      {
        additionalProduct++;
      }

      if (additionalProduct < productsFound.Length)
      {
        result = productsArray[additionalProduct];
        additionalProduct++;
      }
      return result;
    }

    /// <summary>
    /// Добавляет строку name через запятую в строку str
    /// </summary>
    /// <returns></returns>
    private string AddCommaString(string str, string name)
    {
      string result;
      if (str != null)
      {
        result = str + "," + name;
      }
      else
      {
        result = name;
      }
      return result;
    }

    /// <summary>
    /// Функция динамически формирует шаг комбо-набора
    /// </summary>
    public string GenerateStepScreen (string screenName, string products)
    {
      //Вернем строку с товарами
      string generatedProducts = null;
      //Разделим товары по ,
      string[] productsArray = products.Split(',');
      //Массив найденных товаров (для каждого продукта одна ячейка массива)
      bool[] productsFound = new bool[productsArray.Length];
      //Индекс - товара, который будет выбран, потом перенесем в класс
      int additionalProduct = 0;
      //Найдем нужный экран
      XElement screen = loadedScreens.Elements(ScreenSystemId.additional.ToString())
        .FirstOrDefault(x => x.Attribute("name")?.Value == screenName);
      // An unknown screen name returns null, not an empty string.
      if (screen != null)
      {
        //Пометим все товары, которые найдем на экране (первый степ)
        MarkAllProductsFromScreen(screen, productsArray, productsFound);

        //Обходим все кнопки (товары на экране)
        var buttonsElements = screen.Elements("btn");
        foreach (var elem in buttonsElements)
        {
          string element = elem.Value;
          string addText = string.Empty;

          //Нашли пустую кнопку - ничего не делаем
          if (string.IsNullOrEmpty(element))
          {
            //Ищем дополнительный товар
            addText = AdditionalProduct(productsArray, productsFound, ref additionalProduct);
          }
          else
          {
            //Если это кнопка выход - добавляем ее тоже, экрана нет и товара нет - ничего не добавляем
            if ((element == "Выход") || IsAdditionalScreen(element) || IsProductExist(productsArray, element, out int pos))
            {
              //Если кнопка имеется либо товар либо на ней есть подменю
              addText = element;
            }
          }
          // Every button adds one slot, even an empty one, so position i in the result is still
          // button i of the screen.
          generatedProducts = AddCommaString(generatedProducts, addText);
        }
      }
      return generatedProducts;
    }

    /// <summary>
    /// Функция динамически формирует шаг комбо-набора (подэкран [меню])
    /// </summary>
    public string GenerateStepSubScreen (string subScreenName, string products)
    {
      //Вернем строку с товарами
      string generatedProducts = null;
      //Разделим товары по ,
      string[] productsArray = products.Split(',');
      //Найдем нужный экран
      XElement subScreen = loadedScreens.Elements(ScreenSystemId.additional.ToString()).FirstOrDefault(x => x.Attribute("name")?.Value == subScreenName);
      if (subScreen != null)
      {
        var buttonsElements = subScreen.Elements("btn");
        foreach (var elem in buttonsElements)
        {
          string element = elem.Value;
          //Если это кнопка выход - добавляем ее тоже
          //Экрана нет - ничего не добавляем
          if ((element == "Выход") || IsProductExist(productsArray, element, out int pos))
          {
            generatedProducts = AddCommaString(generatedProducts, element); 
          }
          else
          {
            // Keeps the slot so the result stays aligned with the button positions.
            generatedProducts = AddCommaString(generatedProducts, string.Empty);
          }
        }
      }
      return generatedProducts;
    }

    /// <summary>
    /// Есть ли на экране кнопка для вывода на экран
    /// </summary>
    /// <param name="additionalScreenName"></param>
    /// <param name="subScreenName"></param>
    /// <returns></returns>
    public bool IsAdditionalSubScreen(string additionalScreenName, string subScreenName)
    {
      bool result = false;
      XElement additionalScreen = loadedScreens.Elements(ScreenSystemId.additional.ToString()).FirstOrDefault(x => x.Attribute("name")?.Value == additionalScreenName);
      if (additionalScreen != null)
      {
        var buttonsElements = additionalScreen.Elements("btn");
        foreach (var elem in buttonsElements)
        {
          if (elem.Value == subScreenName)
          {
            result = true;
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Проверяет, вызывается ли переданный экран через кнопки главного экрана или через другие экраны
    /// </summary>
    /// <param name="additionalScreenName">Имя доп.экрана</param>
    /// <returns>true, если доп.экран вызывается через основные/функциональные кнопки. false - если кнопка вызывается через другие допэкраны</returns>
    internal bool IsAccessibleViaMainButtons(string additionalScreenName)
    {
      var mainScreenButtons = loadedScreens.Elements(ScreenSystemId.screen.ToString());
      // True if any Main element has a button labelled exactly with the screen name.
      return mainScreenButtons
        .Where(x => x.Elements("btn").Any(b => b.Value == additionalScreenName)).ToList().Count > 0;
    }
  }
}
