/*
 * Turns loyalty-point figures into a status and then into a display message.
 * GetLoyaltyPointsStatus picks a status from the balance, the burn flag and the used amount, gated
 * by a settings switch. GetLoyaltyMessage maps that status and the same figures to a formatted
 * message, and neither method keeps state between calls.
 */
using Entities.Enums;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using System;

namespace BusinessLogicComponent.Controller
{
    public class LoyaltyPointsService
    {
		private readonly ILogger logger;
		private readonly Settings settings;
		public LoyaltyPointsService(Settings settings, ILogger logger)
		{
			this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
		}
		public LoyaltyPointsStatus GetLoyaltyPointsStatus(int? loyaltyPointsBalance, bool? canBurnLoyaltyPoints, int? loyaltyPointsUsed)
		{
			var loyaltyPointsStatus = LoyaltyPointsStatus.Undefined;
			// With the feature switched off the status stays Undefined whatever the inputs are.
			if (settings.Common.LoyaltyPointsEnabled)
			{
				// A missing balance wins over the other arguments; further down a null burn flag
				// counts as false.
				if (!loyaltyPointsBalance.HasValue)
				{
					loyaltyPointsStatus = LoyaltyPointsStatus.UnknownBalance;
				}
				else if(canBurnLoyaltyPoints.GetValueOrDefault())
                {
					// Any recorded amount, zero included, means the write-off has already
					// happened.
					loyaltyPointsStatus = loyaltyPointsUsed.HasValue ? LoyaltyPointsStatus.WriteOffCompleted : LoyaltyPointsStatus.CanWriteOff;
				}
				else
				{
					loyaltyPointsStatus = LoyaltyPointsStatus.WriteOffNotAvailable;
				}
			}
			logger.TraceArgument("LoyaltyPointsStatus", loyaltyPointsStatus, nameof(GetLoyaltyPointsStatus));

			return loyaltyPointsStatus;
		}
		public string GetLoyaltyMessage(LoyaltyPointsStatus loyaltyPointsStatus, int? loyaltyPointsBalance, int? loyaltyPointsUsed, string errorDescription)
        {
			// Each case returns only when the number its message needs is present; otherwise it
			// breaks out to the invalid-data message, as does any status without a case.
			switch(loyaltyPointsStatus)
            {
				case LoyaltyPointsStatus.Undefined:
					return InternalMessage.LoyaltyUndefined;
				case LoyaltyPointsStatus.CanWriteOff:
					if (loyaltyPointsBalance.HasValue)
					{
						return string.Format(InternalMessage.LoyaltyCanWriteOff, loyaltyPointsBalance);
					}
					break;
				case LoyaltyPointsStatus.WriteOffCompleted:
					if (loyaltyPointsUsed.HasValue)
					{
						return string.Format(InternalMessage.LoyaltyWriteOffCompleted, loyaltyPointsUsed);
					}
					break;
				case LoyaltyPointsStatus.WriteOffNotAvailable:
					if (loyaltyPointsBalance.HasValue)
					{
						return string.Format(InternalMessage.LoyaltyWriteOffNotAvailable, loyaltyPointsBalance);
					}
					break;
				case LoyaltyPointsStatus.UnknownBalance:
					if (!string.IsNullOrWhiteSpace(errorDescription))
					{
						// For example, a description of "timeout" gives the unknown-balance text,
						// a space, then "timeout"; blank descriptions are dropped.
						return InternalMessage.LoyaltyUnknownBalance + " " + errorDescription;
					}
					return InternalMessage.LoyaltyUnknownBalance;
            }
			return InternalMessage.LoyaltyInvalidData;
        }
	}
}
