// Stand-in for the cash-register host's API and the host itself: the stop list, product changes, notifications
// of other plugins and the clearing of custom data, each raised to the plugin when the host changes them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Host;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        /// <summary>
        /// The products (sizes) on the stop list with the balance left and the time it was set.
        /// </summary>
        Dictionary<ProductAndSize, (decimal balance, DateTime? time)> GetStopListProductsRemainingAmounts();

        IDictionary<string, string> GetAllCustomData();

        /// <summary>
        /// The notifications that other plugins send under the given name.
        /// </summary>
        IObservable<string> GetExternalNotificationSubscription(string name);
    }

    public partial interface INotificationService
    {
        IObservable<VoidValue> StopListProductsRemainingAmountsChanged { get; }

        IObservable<IProduct> ProductChanged { get; }

        /// <summary>
        /// Before the host clears the custom data it asks each handler which of the keys it keeps.
        /// </summary>
        IRequestSubscription<IDictionary<string, string>, IReadOnlyCollection<string>> BeforeCustomDataClear { get; }
    }

    public interface IRequestSubscription<TRequest, TAnswer>
    {
        IDisposable Subscribe(Func<TRequest, TAnswer> handler);
    }

    public sealed partial class InMemoryHost
    {
        private readonly Dictionary<ProductAndSize, (decimal balance, DateTime? time)> stopList = new Dictionary<ProductAndSize, (decimal, DateTime?)>();
        private readonly Subject<VoidValue> stopListChanged = new Subject<VoidValue>();
        private readonly Subject<IProduct> productChanged = new Subject<IProduct>();
        private readonly Subject<(string name, string data)> externalNotifications = new Subject<(string, string)>();
        private readonly RequestHandlers<IDictionary<string, string>, IReadOnlyCollection<string>> beforeCustomDataClear =
            new RequestHandlers<IDictionary<string, string>, IReadOnlyCollection<string>>();

        public IObservable<VoidValue> StopListProductsRemainingAmountsChanged => stopListChanged;

        public IObservable<IProduct> ProductChanged => productChanged;

        public IRequestSubscription<IDictionary<string, string>, IReadOnlyCollection<string>> BeforeCustomDataClear => beforeCustomDataClear;

        public Dictionary<ProductAndSize, (decimal balance, DateTime? time)> GetStopListProductsRemainingAmounts()
        {
            lock (sync) return new Dictionary<ProductAndSize, (decimal, DateTime?)>(stopList);
        }

        public IDictionary<string, string> GetAllCustomData()
        {
            lock (sync) return new Dictionary<string, string>(customData);
        }

        public IObservable<string> GetExternalNotificationSubscription(string name) =>
            externalNotifications.Where(n => n.name == name).Select(n => n.data);

        /// <summary>
        /// Puts a product (size) on the stop list with the balance left, or takes it off with null.
        /// </summary>
        public void SetStopListBalance(IProduct product, IProductSize size, decimal? balance)
        {
            var key = new ProductAndSize(product, size);
            lock (sync)
            {
                if (balance == null)
                    stopList.Remove(key);
                else
                    stopList[key] = (balance.Value, DateTime.Now);
            }

            stopListChanged.OnNext(VoidValue.Value);
        }

        /// <summary>
        /// Changes a product as the back office does, and tells the plugins.
        /// </summary>
        public void ChangeProduct(Guid productId, Action<Product> change)
        {
            Product product;
            lock (sync)
            {
                product = Data.Products.Single(p => p.Id == productId);
                change(product);
            }

            productChanged.OnNext(product);
        }

        /// <summary>
        /// A notification another plugin sends through the host.
        /// </summary>
        public void RaiseExternalNotification(string name, string data) => externalNotifications.OnNext((name, data));

        /// <summary>
        /// Clears the custom data but the keys that some plugin keeps.
        /// </summary>
        public void ClearCustomData()
        {
            var kept = beforeCustomDataClear.Ask(GetAllCustomData()).SelectMany(keys => keys).ToHashSet();
            lock (sync)
            {
                foreach (var key in customData.Keys.Where(k => !kept.Contains(k)).ToList())
                    customData.Remove(key);
            }
        }

        private sealed class RequestHandlers<TRequest, TAnswer> : IRequestSubscription<TRequest, TAnswer>
        {
            private readonly List<Func<TRequest, TAnswer>> handlers = new List<Func<TRequest, TAnswer>>();

            public IDisposable Subscribe(Func<TRequest, TAnswer> handler)
            {
                lock (handlers) handlers.Add(handler);
                return Disposable.Create(() => { lock (handlers) handlers.Remove(handler); });
            }

            public List<TAnswer> Ask(TRequest request)
            {
                Func<TRequest, TAnswer>[] current;
                lock (handlers) current = handlers.ToArray();
                return current.Select(h => h(request)).ToList();
            }
        }
    }
}
