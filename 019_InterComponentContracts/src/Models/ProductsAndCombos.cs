using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Dto.Order;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace InterComponentContracts.Models
{
	/// <summary>
	///     Обертка для списка продуктов и комбо (и только)
	/// </summary>
	public class ProductsAndCombos
	{
		/// <summary>
		///     Массив продуктов, которые видит официант в блюдах (и только их, остальные недоступны)
		/// </summary>
		public ProductDto[] Products { get; private set; } = Array.Empty<ProductDto>();

		/// <summary>
		///     Сериализованные все списки продуктов
		/// </summary>
		public string SerializedListOfProducts { get; private set; } = string.Empty;

		/// <summary>
		///     Массив комбо - только для операций типа Сторно
		/// </summary>
        public ComboDto[] CombosStornoOnly { get; private set; } = Array.Empty<ComboDto>();

		/// <summary>
		///     Список цен всех размеров блюд
		/// </summary>
		public List<int> Prices { get; private set; } = new List<int>();

		private Dictionary<PriceCategory, ComboDto[]> combosCategory = new Dictionary<PriceCategory, ComboDto[]>();

		private readonly ILogger logger;

	    private readonly Settings settings;

		public ProductsAndCombos(Settings settings, ILogger logger)
		{
			this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));

			// Starts every combo price category with an empty array, so lookups return empty until
			// the first load.
			foreach (var cat in PriceCategoryHelper.ComboPriceCats)
			{
				combosCategory.Add(cat, Array.Empty<ComboDto>());
			}
		}

		public ComboDto[] GetCombosByPriceCategory(PriceCategory cat)
		{
			// An unknown category gives an empty array, not null.
			if (!combosCategory.TryGetValue(cat, out var combo))
			{
				return Array.Empty<ComboDto>();
			}

			return combo;
		}

		/// <summary>
		///     Список того, какие размеры и к каким блюдам относятся
		/// </summary>
		/// <remarks>
		///     Используется как для группировки по размерам, так и для перекодровки номера в элемент product
		///     (в комбинации с совместным индексом для каждого размера)
		/// </remarks>
		private List<int> ProductWithSizesNum { get; set; } = new List<int>();

		/// <summary>
		///     Возвращает название товара с его размером по индексу товара
		/// </summary>
		/// <param name="sequenceId">Индекс товара в списке товаров</param>
		/// <remarks>
		///     Формат - <название тов> <размер товара>.
		///     Размер товара - это "МАЛ" малый, "СР" средний и т.д., если размер не распознан - опускается.
		///     Если товар не найден - возвращается пустая строка.
		/// </remarks>
		public string FindProductBySequenceId(int sequenceId)
		{
			string foundProductName = string.Empty;

			var i = 0;
			// ProductWithSizesNum holds running totals of size counts, so the first product whose
			// total exceeds sequenceId owns it. Example: size counts 2,0,3 give totals 2,2,5;
			// sequenceId 3 stops at product 2.
			while (i < ProductWithSizesNum.Count && sequenceId >= ProductWithSizesNum[i])
				i++;
			// An index at or past the last running total (or any index when there are no products)
			// leaves the name empty.
			if (i < ProductWithSizesNum.Count)
			{
				// Turns the flat index into a size index within the product; for the example
				// above, 3 - (5 - 3) = 0, the first size of product 2.
				sequenceId -= ProductWithSizesNum[i] - Products[i].SizeWithPrices.Count;
				foundProductName = Products[i].Name;

				// A product with no sizes never owns an index, because its running total equals
				// the previous one, so this only guards the size lookup.
				if (Products[i].SizeWithPrices.Count > 0)
				{
					var size = Products[i].SizeWithPrices[sequenceId].ProductSizeName;
					// Size names match the configured ones exactly; any other name adds no suffix.
					if (size == settings.Size.Small)
						foundProductName += " МАЛ";
					else if (size == settings.Size.Middle)
						foundProductName += " СР";
					else if (size == settings.Size.Big)
						foundProductName += " БОЛ";
				}
			}

			return foundProductName;
		}

		/// <summary>
		///     Возвращает код (fastcode) блюда из массива всех блюд по его article, если найден
		/// </summary>
		/// <param name="article">артикул блюда</param>
		/// <returns>код блюда</returns>
		public int GetParentFastCode(string article)
		{
			var prod = Products.FirstOrDefault(x => x?.Number == article);
			var result = 0;
			if (prod != null)
				int.TryParse(prod.ParentFastCode, out result);
			return result;
		}

		/// <summary>
		///     Возвращает все доступные размеры блюда или опции модификатора по его article, если она найдена
		/// </summary>
		/// <param name="article">артикул блюда или опции модификатора</param>
		/// <returns>список размеров блюда или опции модификатора</returns>
		public List<string> GetAvailableSizes(string article)
		{
			var result = new List<string>();
			var prod = Products.FirstOrDefault(x => x?.Number == article);
			if (prod != null)
			{
				foreach (var sizeWithPrice in prod.SizeWithPrices)
				{
					if (sizeWithPrice.ProductSizeName != null)
					{
						result.Add(sizeWithPrice.ProductSizeName);
					}
				}
			}

			return result;
		}

		/// <summary>
		///     Функция для поиска продукта в списке товаров по его article + размеру
		/// </summary>
		/// <param name="code">article продукта</param>
		/// <param name="size">название размера</param>
		/// <param name="productDto">продукт (если найден), если нет - null</param>
		/// <param name="sequenceId">Индекс товара с учетом размеров</param>
		/// <returns>true - если найден</returns>
		public bool FindProductAndSequenceId(string code, string size, out ProductDto productDto, out int sequenceId)
		{
			bool found = false;
			productDto = null;
			sequenceId = -1;
			var i = 0;
			
			// Only the first product with a matching article is used; later duplicates are never
			// reached.
			while (i < Products.Length && Products[i].Number != code)
				i++;
			if (i < Products.Length)
			{
				var j = 0;
				// IsSameSize treats null and empty as equal, so a dish with a nameless size
				// matches a request with no size.
				while (j < Products[i].SizeWithPrices.Count && !IsSameSize(Products[i].SizeWithPrices[j].ProductSizeName, size))
					j++;
				if (j < Products[i].SizeWithPrices.Count)
				{
					found = true;
					productDto = Products[i];
					// This is the inverse of the decoding in FindProductBySequenceId: the start
					// offset of product i plus the size position j.
					sequenceId = ProductWithSizesNum[i] - Products[i].SizeWithPrices.Count + j;
				}
			}

			return found;
		}

		/// <summary>
		///     Функция для сравнения переменной "размер" корректно сравнивая пустые строки и NULL
		/// </summary>
		/// <param name="size1">первый размер</param>
		/// <param name="size2">второй размер</param>
		/// <returns>true - размеры соответствуют друг другу, false - нет</returns>
		private static bool IsSameSize(string size1, string size2)
		{
			// && binds tighter than ||, so this means (both null or empty) or (equal).
			return string.IsNullOrEmpty(size1) && string.IsNullOrEmpty(size2) || size1 == size2;
		}

		/// <summary>
		///     Функция готовит данные о последовательности продуктов:
		///     для каждого продукта - накопленное количество размеров, а также список цен всех размеров.
		/// </summary>
		private void ProcessProductsSequence()
		{
			StringBuilder logBuilder = new StringBuilder();
            ProductWithSizesNum = new List<int>();

			Prices = new List<int>();

			for (var i = 0; i < Products.Length; i++)
			{
				// Running total of size counts; Prices is filled in the same product and size
				// order, so a sequence index also points into Prices.
				var size = i == 0 ? Products[i].SizeWithPrices.Count : ProductWithSizesNum[i - 1] + Products[i].SizeWithPrices.Count;
                ProductWithSizesNum.Add(size);

				foreach (var productSizeWithPrice in Products[i].SizeWithPrices)
				{
                    Prices.Add(productSizeWithPrice.DefaultPrice);
				}

                logBuilder.Append(size).Append(',').Append(Products[i].Name).Append(',').Append(Products[i].Number).Append(';');
			}

		    if (logger.IsDebugEnabled)
		    {
		        logger.Debug("Products sequence processed: {@ProductSequence}", logBuilder.ToString());
		    }
		}

		private Dictionary<string, ProductDto> dishes = new Dictionary<string, ProductDto>();

		public void LoadNewProductWithComboData(ProductsWithCombosData initialDataProductsAndCombosData)
		{
			Products = initialDataProductsAndCombosData.Products;
			// ToDictionary throws on a duplicate dish article, so dish articles have to be unique.
			dishes = Products.Where(ax => ax.ProductTypes == Entities.Enums.InternalProductTypes.Dish).ToDictionary(ax => ax.Number);

			// The index tables have to be rebuilt each time Products is replaced, or sequence
			// indexes would point at the old list.
			ProcessProductsSequence();

			SerializedListOfProducts = XmlSerializerHelper.Serialize(initialDataProductsAndCombosData.Products);

			// Implying that the inner LoadNewComboData will always give the updates for product with combo list,
			// as no changes to those lists can be made without changing the combo list at the same time.
			LoadNewComboData(initialDataProductsAndCombosData.Combos);

			InactiveProductsByPriceCategory = MakeInactiveProductsByPriceCategories();
		}
        
        public bool LoadNewComboData(ComboDto[] newComboData)
	    {
	        // The serialized text is used both to compare with the last load and to make
	        // independent copies for each category.
	        string serializedCombo = XmlSerializerHelper.Serialize(newComboData);
            
            //return without error when already the same combo list was set before
            if (string.IsNullOrWhiteSpace(cachedSerializedCombos) ||
                !cachedSerializedCombos.Equals(serializedCombo, StringComparison.Ordinal))
            {
                cachedSerializedCombos = serializedCombo;
                
                // Each deserialization gives a separate array, so changing the combos of one
                // category does not affect another or the storno list.
                CombosStornoOnly = XmlSerializerHelper.Deserialize<ComboDto[]>(serializedCombo);

                // Only these three categories get combos after a reload, even though the
                // constructor filled the map from ComboPriceCats.
                combosCategory = new Dictionary<PriceCategory, ComboDto[]>
                {
                    {PriceCategory.Default, XmlSerializerHelper.Deserialize<ComboDto[]>(serializedCombo)},
                    {PriceCategory.OutsourceDiscount, XmlSerializerHelper.Deserialize<ComboDto[]>(serializedCombo)},
                    {PriceCategory.Delivery, XmlSerializerHelper.Deserialize<ComboDto[]>(serializedCombo)}
                };
                
                return true;
            }

            // Returns false with no change when the serialized list matches the last one exactly
            // (ordinal comparison).
            logger.Info("The new combo list is identical to the previous one. Updates will be skipped.");

	        return false;
        }

		/// <summary>
		///     Получение списка модификаторов блюда с количеством по умолчанию больше нуля
		/// </summary>
		public List<ChildModifierBaseDto> GetMandatoryDishModifiers(string dishArticle)
		{
			List<ChildModifierBaseDto> result = new List<ChildModifierBaseDto>();
			// Only dishes are searched; an article that belongs to another product type gives an
			// empty list.
			if (dishes.TryGetValue(dishArticle, out var product))

				result.AddRange(product.ModifiersData.SelectMany(ax => ax.Parts).Where(bx => bx.DefaultAmount > 0).ToList());

			return result;
		}

		/// <summary>
		///     Получение всех блюд меню по артикулу модификатора
		/// </summary>
		public IEnumerable<ProductDto> FindDishesByModifier(string article)
		{
			// Lazy: it runs against the dishes map that is current when it is enumerated.
			return dishes.Values.Where(bx => bx.ModifiersData.Any(cx => cx.Parts.Any(dx => dx.Article == article && dx.DefaultAmount > 0)));
		}

		private string cachedSerializedCombos = string.Empty;

        private Dictionary<PriceCategory, List< StoppedProductAndSizeDto > > MakeInactiveProductsByPriceCategories()
		{
		    var results = new Dictionary<PriceCategory, List<StoppedProductAndSizeDto>>();

		    foreach (var cat in PriceCategoryHelper.AllPriceCats)
		    {
                results[cat] = new List<StoppedProductAndSizeDto>();

                // One entry is made for each size of each dish that is inactive in the category;
                // any category not handled by IsActiveForPriceCategory makes every size inactive.
                foreach (var product in Products.Where(a => a.ProductTypes == Entities.Enums.InternalProductTypes.Dish))
                {
                    foreach (var sizePrice in product.SizeWithPrices.Where(x => !IsActiveForPriceCategory(x, cat)))
                    {
                        results[cat].Add(new StoppedProductAndSizeDto
                        {
                            Product = product,
                            StopedProductSizeName = sizePrice.ProductSizeName
                        });
                    }
                }
		    }

		    return results;
		}

		private static bool IsActiveForPriceCategory(SizeWithPricesDto sizePrice, PriceCategory priceCategory)
		{
			switch (priceCategory) 
			{
				case PriceCategory.Default: return sizePrice.ActiveInDefault;
				case PriceCategory.HappyHour: return sizePrice.ActiveInHappy;
				case PriceCategory.OutsourceDiscount: return sizePrice.ActiveInOutsource;
				case PriceCategory.Delivery: return sizePrice.ActiveInDelivery;
				// Categories not listed here count as inactive.
				default: return false;
			}
		}

		public Dictionary<PriceCategory, List<StoppedProductAndSizeDto> > InactiveProductsByPriceCategory { get; private set; } = new Dictionary<PriceCategory, List<StoppedProductAndSizeDto>>();
	}
}
