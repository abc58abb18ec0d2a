/*
 * Sealed, immutable pair of a kitchen group id and an active flag, both fixed at construction.
 */
using System;

namespace Entities.Models
{
    public sealed class KitchenGroup
    {
        public KitchenGroup(Guid id, bool isActive)
        {
            Id = id;
            IsActive = isActive;
        }

        public Guid Id { get; }
        public bool IsActive { get; }
    }
}
