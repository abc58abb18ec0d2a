/*
 * Carries one initialization stage's status, display name and result message; both strings start
 * empty rather than null.
 */
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace Brarovo.Front.Api.TordeNo.Common.Dto
{
    public class CashTerminalInitializationStageDto
    {
        public InitializationStageStatus Status { get; set; }

        public string StageName { get; set; } = string.Empty;

        public string ResultMessage { get; set; } = string.Empty;
    }
}
