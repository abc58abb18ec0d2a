/*
 * Mutable record for one stop-list entry: product name, number, size, product type, action text,
 * availability flag and display name. The constructor sets nothing, so Type starts at zero, which
 * is not a named member.
 */
using System;
using Entities.Enums;

namespace Entities.DirtyModels
{
    public class StopListItem
    {
        public StopListItem()
        {
        }

        public string Name { get; set; }
        public string Number { get; set; }
        public string Size { get; set; }
        public InternalProductTypes Type { get; set; }
        public string Action { get; set; }
        public bool IsAvailable { get; set; }
        public string PresentationLayerName { get; set; }
    }
}
