// Stand-in for the cash-register host's API: common data types (entities, external data, change events).
using System;

namespace Brarovo.Front.Api.Data.Common
{
    /// <summary>
    /// Anything the host keeps under an id.
    /// </summary>
    public partial interface IEntity
    {
        Guid Id { get; }
    }

    /// <summary>
    /// A value a plugin keeps on an order under a key; a public one is shown to other plugins and reports.
    /// </summary>
    public sealed class ExternalDataItem
    {
        public ExternalDataItem(string value, bool isPublic = false)
        {
            Value = value;
            IsPublic = isPublic;
        }

        public string Value { get; }

        public bool IsPublic { get; }
    }

    public enum EntityEventType
    {
        Created,
        Updated,
        Removed
    }

    /// <summary>
    /// Raised by the host when one of its entities is created, changed or removed.
    /// </summary>
    public sealed class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity, EntityEventType eventType)
        {
            Entity = entity;
            EventType = eventType;
        }

        public T Entity { get; }

        public EntityEventType EventType { get; }
    }
}
