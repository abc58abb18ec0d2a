/*
 * Bundles a cheque task, its cheque extensions and a device id into one object; the constructor
 * rejects null task or extensions.
 */
using Brarovo.Front.Api.Data.Device;
using System;
using Brarovo.Front.Api.Data.Device.Tasks;

namespace InterComponentContracts.Models
{
    public class ReceiptData
    {
        public ReceiptData(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, Guid deviceId)
        {
            ChequeTask = chequeTask ?? throw new ArgumentNullException(nameof(chequeTask));
            ChequeExtensions = chequeExtensions ?? throw new ArgumentNullException(nameof(chequeExtensions));
            // Guid is a struct and cannot be null, so it needs no check here.
            DeviceId = deviceId;
        }

        public ChequeTask ChequeTask { get; set; }
        public CashRegisterChequeExtensions ChequeExtensions { get; set; }
        public Guid DeviceId { get; set; }
    }
}
