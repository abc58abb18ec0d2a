/*
 * Bundles three user action strings with an action Guid; the strings default to empty and the Guid
 * to Guid.Empty, so none starts as null.
 */
using System;

namespace Brarovo.Front.Api.TordeNo.Common.Dto
{
    public class CombinedInput
    {
        public string UserAction { get; set; } = string.Empty;
        public string ModalUserAction { get; set; } = string.Empty;
        public string ReceiptAction { get; set; } = string.Empty;
        public Guid ActionGuid { get; set; } = Guid.Empty;
    }
}
