/*
 * Builds the price text shown on a menu button and whether it is sellable in the current price
 * category. A button is looked up by name in the XML definitions to get its product code. Plain
 * products take the price of a matching size from the product table, in the category set by
 * outsource, delivery or happy-hour mode. Combos take their price from text lists of allowed and
 * stop-listed combos. Names starting with "_" get only a product code from additionalCodes.
 */
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using InterComponentContracts.Dto.Order;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ViewComponent.Input.SimpleNonState
{
	internal class FindPrice
	{
		private readonly Settings settings;
		private readonly ProductDto[] products;

		public FindPrice(
			Settings settings,
			ProductDto[] products)
		{
			// Both dependencies are required; null fails at construction, not at first lookup.
			this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
			this.products = products ?? throw new ArgumentNullException(nameof(products));
		}

		public string GetPriceString(
			string buttonName,
			XElement[] xmlButtons,
			bool isOutsource,
			string sizePortion,
			bool isDeliveryMode,
			out bool isActiveInCurrentPriceCategory,
			Dictionary<PriceCategory, string> allowedPriceCategoriesCombosLists,
			string allowedStopListCombosList,
			out string productNumberCode,
			List<KeyValuePair<string, string>> additionalCodes)
		{
			// These defaults are returned unchanged when the button, its code element, the product
			// or a size entry is not found.
			isActiveInCurrentPriceCategory = true;
			var currentPrice = string.Empty;
			productNumberCode = string.Empty;

			// A null or empty buttonName is not special and gets no price.
			var isSpecial = !string.IsNullOrEmpty(buttonName) && buttonName.StartsWith("_");

			if (!string.IsNullOrEmpty(buttonName) && !isSpecial)
			{
				var selectedButton = xmlButtons?.FirstOrDefault(xE => xE.Attribute("name")?.Value == buttonName);
				// A productCode element takes precedence over code.
				var code = selectedButton?.Element("productCode") ?? selectedButton?.Element("code");
				if (code != null)
				{
					productNumberCode = code.Value;
					var isCombo = code.Attribute("isCombo")?.Value == "1";
					var isHappyHour = code.Attribute("isHappyHour")?.Value == "1";

					// The base category stays apart from priceCat so a happy-hour item can also be
					// checked against the normal category's active flag.
					PriceCategory basePriceCat = GetBasePriceCat(isOutsource, isDeliveryMode);
					PriceCategory priceCat = basePriceCat;
					if (isHappyHour)
						priceCat = PriceCategory.HappyHour;

					// The without-sauce modifier returns an empty price and stays active.
					if (code.Value == settings.Modifiers.WithoutSauceNumber)
					{
						isActiveInCurrentPriceCategory = true;
						return currentPrice;
					}

					if (!isCombo)
					{
						var sizeFromPortion = SizePortionToProductSize.GetSizeString(sizePortion, settings);
						var sizeFromCodes = code.Attribute("size")?.Value;

						var product = products.FirstOrDefault(x => x.Number == code.Value);
						// Takes the first size entry, in table order, that fits one rule. An
						// unnamed size always fits. Otherwise the mapped portion size is used, the
						// code's own size when no portion is given, or the configured default size
						// when neither is given. In happy hour with a portion given, only an
						// unnamed size can fit.
						var currentSize = product?.SizeWithPrices.FirstOrDefault(
							x =>
							(x.ProductSizeName == null) ||
							(!string.IsNullOrWhiteSpace(sizeFromPortion) && !isHappyHour && (x.ProductSizeName == sizeFromPortion)) ||
							(string.IsNullOrWhiteSpace(sizeFromPortion) && !string.IsNullOrWhiteSpace(sizeFromCodes) && (x.ProductSizeName == sizeFromCodes)) ||
							(string.IsNullOrWhiteSpace(sizeFromPortion) && string.IsNullOrWhiteSpace(sizeFromCodes) && (x.ProductSizeName == settings.Size.ProductDefaultSize)));


						if (currentSize != null)
						{
							GetPriceAndActive(out isActiveInCurrentPriceCategory,
															out currentPrice, isHappyHour, basePriceCat, priceCat, currentSize);
						}
					}
					else
					{
						// For example, code "105" with comboSize "L" gives "105 L". A missing
						// comboSize leaves a trailing space.
						var comboSize = code.Attribute("comboSize")?.Value;
						var comboCodeAndSize = $"{code.Value} {comboSize}";

						// Throws KeyNotFoundException if the dictionary has no entry for priceCat.
						// The price comes from the category list, or from the stop list when the
						// combo is not in the category list.
						bool isInList = IsAllowedInListOrHappyHour(allowedPriceCategoriesCombosLists[priceCat],
							isHappyHour, comboCodeAndSize, out currentPrice);

						bool isInStopList = IsAllowedInListOrHappyHour(allowedStopListCombosList,
							isHappyHour, comboCodeAndSize, out var stopListPrice);
						if (!isInList)
							currentPrice = stopListPrice;

						// A combo is marked inactive only when it is missing from the category
						// list but found in the stop list. In happy hour both lookups succeed with
						// an empty price, so the combo shows no price but stays active.
						var isStopListCombo = !isInList && isInStopList;
						isActiveInCurrentPriceCategory = !isStopListCombo;
						return currentPrice;
					}
				}
			}
			else if (isSpecial)
			{
				// A key that is not found yields a default pair with a null Value, which becomes
				// empty.
				productNumberCode = (additionalCodes.FirstOrDefault(x => x.Key == buttonName).Value) ?? string.Empty;
			}

			return currentPrice;
		}

		/// <summary>
		/// Combines the category price and active flag for one size.
		/// </summary>
		private void GetPriceAndActive(out bool isActiveInCurrentPriceCategory, out string price, bool isHappyHour,
			PriceCategory basePriceCat, PriceCategory priceCat, SizeWithPricesDto currentSize)
		{
			var priceInt = GetPriceInCategory(currentSize, priceCat);
			var activeFlag = GetActiveInCategory(currentSize, priceCat);

			if (isHappyHour)
				activeFlag = activeFlag && GetActiveInCategory(currentSize, basePriceCat);

			// Prices are stored in hundredths, so 12550 becomes 125.50 before formatting.
			price = (priceInt / 100.0M).ToPriceText();
			isActiveInCurrentPriceCategory = activeFlag;
		}

		private int GetPriceInCategory(SizeWithPricesDto currentSize, PriceCategory priceCat)
		{
			switch (priceCat)
			{
				case PriceCategory.HappyHour:
					return currentSize.HappyHourPrice;
				case PriceCategory.OutsourceDiscount:
					return currentSize.OutsourcePrice;
				case PriceCategory.Delivery:
					return currentSize.DeliveryPrice;
				// Default and any other category use the default price.
				default:
					return currentSize.DefaultPrice;
			}
		}

		private bool GetActiveInCategory(SizeWithPricesDto currentSize, PriceCategory priceCat)
		{
			switch (priceCat)
			{
				case PriceCategory.HappyHour:
					return currentSize.ActiveInHappy;
				case PriceCategory.OutsourceDiscount:
					return currentSize.ActiveInOutsource;
				case PriceCategory.Delivery:
					return currentSize.ActiveInDelivery;
				default:
					return currentSize.ActiveInDefault;
			}
		}

		/// <summary>
		/// Outsource takes precedence when both outsource and delivery are set.
		/// </summary>
		private PriceCategory GetBasePriceCat(bool isOutsource, bool isDeliveryMode)
		{
			if (isOutsource)
				return PriceCategory.OutsourceDiscount;
			if (isDeliveryMode)
				return PriceCategory.Delivery;
			return PriceCategory.Default;
		}


		/// <summary>
		/// Treats comboList as newline-separated lines of space-separated fields, and the price is
		/// the third field. For example, the line "105 L 349" with codeAndSize "105 L" matches by
		/// prefix and gives a price parsed from "349".
		/// </summary>
		private bool IsAllowedInListOrHappyHour(string comboList, bool isHappyHour, string codeAndSize, out string price)
		{
			price = string.Empty;
			var actualPriceList = comboList.Split(new[] { '\n' });

			// Happy hour skips the lookup: the combo counts as listed and the price stays empty.
			if (isHappyHour)
				return true;

			var chosenComboFromList = actualPriceList.FirstOrDefault(x => x.StartsWith(codeAndSize));

			if (chosenComboFromList == null)
				return false;

			price = decimal.Parse(chosenComboFromList.Split(new[] { ' ' })[2]).ToPriceText();
			return true;
		}

		/// <summary>
		/// Reports true only when the named button has a "code" element whose isCombo is not "1".
		/// Unlike GetPriceString, it ignores productCode.
		/// </summary>
		public bool IsProductButton(string buttonName, IEnumerable<XElement> xmlButtons)
		{
			var isProductButton = false;

			if (!string.IsNullOrEmpty(buttonName))
			{
				var selectedButton = xmlButtons?.FirstOrDefault(xE => xE.Attribute("name")?.Value == buttonName);
				var code = selectedButton?.Element("code");

				if (code != null)
				{
					var isCombo = code.Attribute("isCombo")?.Value == "1";
					if (!isCombo)
						isProductButton = true;
				}
			}

			return isProductButton;
		}
	}
}
