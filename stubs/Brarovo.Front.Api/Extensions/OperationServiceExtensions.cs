// Stand-in for the cash-register host's API: the helpers it ships over IOperationService.
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Security;

namespace Brarovo.Front.Api.Extensions
{
    public static class OperationServiceExtensions
    {
        /// <summary>
        /// The register's state; the fields are those of GetCashRegisterData (all of them are read).
        /// </summary>
        public static CashRegisterResult GetCashRegisterStatus(this IOperationService operationService, ICashRegisterInfo cashRegister,
            List<CashRegisterStatusField> fields, ICredentials credentials)
        {
            return (CashRegisterResult)operationService.GetCashRegisterData(cashRegister, credentials);
        }
    }
}
