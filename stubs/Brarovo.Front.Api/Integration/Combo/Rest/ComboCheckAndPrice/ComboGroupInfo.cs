// Stand-in for the combo server's client shipped with the cash-register host's API: a combo group's chosen lines.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Integration.Combo.Rest.Update;

namespace Brarovo.Front.Api.Integration.Combo.Rest.ComboCheckAndPrice
{
    public sealed class ComboGroupInfo
    {
        public ComboGroupInfo(Guid groupId, List<ComboOrderItem> items)
        {
            GroupId = groupId;
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public Guid GroupId { get; }

        public List<ComboOrderItem> Items { get; }
    }
}
