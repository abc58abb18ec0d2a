// Stand-in for the cash-register host's API: restaurant sections and their tables.
using Brarovo.Front.Api.Data.Common;

namespace Brarovo.Front.Api.Data.Organization.Sections
{
    public partial interface IRestaurantSection : IEntity
    {
        string Name { get; }
    }

    public partial interface ITable : IEntity
    {
        int Number { get; }

        bool IsActive { get; }

        IRestaurantSection RestaurantSection { get; }
    }
}
