using System;
using System.Collections.Generic;
using System.Linq;
using Entities.Exceptions;
using InterComponentServices;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.Services
{
	/// <summary>
	/// Класс отвечающий за единоразовые стоп-листы.
	/// </summary>
	public class StopListService
	{
		/// <summary>
		/// Провайдер информации о составе продукта.
		/// </summary>
		private readonly ProductWithComboDataProvider productWithComboDataProvider;

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="productWithComboDataProvider">Провайдер информации о составе продукта.</param>
		public StopListService(ProductWithComboDataProvider productWithComboDataProvider)
		{
			this.productWithComboDataProvider = productWithComboDataProvider ?? throw new ArgumentNullException(nameof(productWithComboDataProvider));
		}

		/// <summary>
		/// Добавить деликатесы в стоп лист.
		/// </summary>
		/// <param name="scopedOperationService">Операционный сервис.</param>
		/// <param name="stopListItems">Аргументы добавления продуктов в стоп лист.</param>
		public void AddProducts(IOperationService scopedOperationService, List<StopListArgument> stopListItems)
		{
			var productsAndSize = ConvertDataToProductsAndSizeDataList(scopedOperationService, stopListItems);
			// Manager credentials are used because stop list changes need manager rights rather
			// than the cashier's.
			scopedOperationService.AddProductsToStopList(productsAndSize, ManagerCredentialsWorker.GetManagerCredentials());
		}

		/// <summary>
		/// Удалить деликатесы в стоп листе.
		/// </summary>
		/// <param name="scopedOperationService">Операционный сервис.</param>
		/// <param name="stopListItems">Аргументы добавления продуктов в стоп лист.</param>
		public void RemoveProducts(IOperationService scopedOperationService, List<StopListArgument> stopListItems)
		{
			var productsAndSize = ConvertDataToProductsAndSizeDataList(scopedOperationService, stopListItems);
			scopedOperationService.RemoveProductsFromStopList(productsAndSize, ManagerCredentialsWorker.GetManagerCredentials());
		}

		/// <summary>
		/// Конвертировать аргументы в список продуктов и размеров.
		/// </summary>
		/// <param name="scopedOperationService">Операционный сервис.</param>
		/// <param name="stopListItems">Аргументы добавления продуктов в стоп лист.</param>
		/// <returns>Список продуктов и размеров.</returns>
		private IReadOnlyList<(IProduct, IProductSize)> ConvertDataToProductsAndSizeDataList(IOperationService scopedOperationService, List<StopListArgument> stopListItems)
		{
			var result = new List<(IProduct, IProductSize)>();

			foreach (var item in stopListItems)
			{
				// An unknown product number stops the whole batch, so no product in the list is
				// put on or taken off the stop list.
				if (!productWithComboDataProvider.TryGetProductId(item.Number, out var productId))
					throw new BusinessValidationException(InternalMessage.ProductNotFound, true);

				var product = scopedOperationService.GetProductById(productId);
				// Products without a scale use a null size; a name that matches no size also gives
				// null rather than an error.
				var productSize = product.Scale == null
					? null
					: scopedOperationService.GetProductScaleSizes(product.Scale)
						.FirstOrDefault(ax => ax.Name == item.ProductSize);

				result.Add((product, productSize));
			}
			return result;
		}

	}
}
