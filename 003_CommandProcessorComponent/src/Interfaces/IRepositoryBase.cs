/*
 * Generic contract for adding a list of entities to an order within an edit session.
 */
using System.Collections.Generic;

using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Editors;

namespace CommandProcessorComponent.Interfaces
{
    public interface IRepositoryBase<T>
    {
        void AddRange(IOrder orderContext, IEditSession editSession, IList<T> entities);
    }
}
