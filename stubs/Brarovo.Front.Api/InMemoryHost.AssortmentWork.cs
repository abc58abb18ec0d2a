// Stand-in for the cash-register host's API and the host itself: the stop list changes a manager makes, sizes,
// product lookups, users' roles and permissions, and the points of sale of a terminal group.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Host;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        /// <summary>
        /// Puts the products (sizes) on the stop list: none of them is left.
        /// </summary>
        void AddProductsToStopList(IReadOnlyList<(IProduct, IProductSize)> products, ICredentials credentials);

        void RemoveProductsFromStopList(IReadOnlyList<(IProduct, IProductSize)> products, ICredentials credentials);

        /// <summary>
        /// The sizes of every scale.
        /// </summary>
        IReadOnlyList<IProductSize> GetProductSizes();

        IProductGroup TryGetParentByProduct(IProduct product);

        IProduct TryGetProductById(Guid id);

        bool CheckPermission(IUser user, string permissionCode, ITerminal terminal);

        IReadOnlyList<IUserRole> GetUserRoles(IUser user);

        IReadOnlyList<IPointOfSale> GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup);
    }

    public sealed partial class InMemoryHost
    {
        public void AddProductsToStopList(IReadOnlyList<(IProduct, IProductSize)> products, ICredentials credentials)
        {
            UserOf(credentials);
            foreach (var (product, size) in products)
                SetStopListBalance(GetProductById(product.Id), size, 0);
        }

        public void RemoveProductsFromStopList(IReadOnlyList<(IProduct, IProductSize)> products, ICredentials credentials)
        {
            UserOf(credentials);
            foreach (var (product, size) in products)
                SetStopListBalance(GetProductById(product.Id), size, null);
        }

        public IReadOnlyList<IProductSize> GetProductSizes() => Data.Scales.SelectMany(s => s.Sizes).ToList();

        public IProductGroup TryGetParentByProduct(IProduct product) => TryGetProductById(product.Id)?.TryGetParent();

        public IProduct TryGetProductById(Guid id) => Data.Products.FirstOrDefault(p => p.Id == id);

        public bool CheckPermission(IUser user, string permissionCode, ITerminal terminal) => CheckPermissions(user, new[] { permissionCode });

        public IReadOnlyList<IUserRole> GetUserRoles(IUser user) => Data.Users.FirstOrDefault(u => u.Id == user?.Id)?.Roles ?? new List<UserRole>();

        /// <summary>
        /// Each terminal of the group has one point of sale; the host's terminal has the register.
        /// </summary>
        public IReadOnlyList<IPointOfSale> GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup) =>
            terminalsGroup?.Id == Data.TerminalsGroup.Id
                ? Data.TerminalsGroup.Terminals.Select(t => new PointOfSale { Id = t.Id, Name = t.Name, CashRegister = t.Id == Data.HostTerminal ? Data.CashRegister : null }).ToList()
                : new List<PointOfSale>();
    }
}
