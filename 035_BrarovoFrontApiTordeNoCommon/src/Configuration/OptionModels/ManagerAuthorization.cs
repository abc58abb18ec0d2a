using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    /// <summary>
    /// Thresholds for asking a manager to approve; each Increment property is the step added to its
    /// base limit, as the subtotal comments below state.
    /// </summary>
    public class ManagerAuthorization
    {
        public AuthorizationTypes ManagerAuthorizationMethod { get; set; }

        public int ManagerAuthOrderAmount { get; set; }

        public int ManagerAuthOrderAmountIncrement { get; set; }

        public int ManagerAuthPositionsCount { get; set; }

        public int ManagerAuthPositionsCountIncrement { get; set; }

        public int ManagerAuthDeletionsCount { get; set; }

        public int ManagerAuthDeletionsIncrement { get; set; }

        /// <summary>
        /// Количество допустимых отмен после предварительного расчета
        /// </summary>
        public int ManagerAuthDeletionsAfterSubtotalCount { get; set; }

        /// <summary>
        /// Увеличение допустимого количества отмен позиций после предварительного расчета
        /// С каждой последующей отменой после предварительного расчета позиции, количество допустимых отмен, без авторизации менеджера, увеличивается на это значение
        /// </summary>
        public int ManagerAuthDeletionsAfterSubtotalIncrement { get; set; }

        /// <summary>
        /// Название устройства MSR в конфигурационном файле.
        /// </summary>
        public string MsrDeviceLogicalName { get; set; }
    }
}
