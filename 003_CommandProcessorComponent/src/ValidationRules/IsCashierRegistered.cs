/*
 * Validation rule that treats null credentials as an unregistered cashier, logging a warning and
 * throwing a BusinessValidationException marked to show in the UI; any non-null credentials pass.
 */
using System;
using Entities.Exceptions;
using NLog;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.TordeNo.Common;

namespace CommandProcessorComponent.ValidationRules
{
	public class IsCashierRegistered : IValidationRule
	{
		private readonly ILogger log;

		public IsCashierRegistered(ILogger log)
		{
			this.log = log ?? throw new ArgumentNullException(nameof(log));
		}

		public void Validate( ICredentials credentials )
		{
			if (credentials == null)
			{
				this.log.Warn("Cashier not registered!");
				throw new BusinessValidationException(InternalMessage.CashierNotRegistered, true);
			}
		}
	}
}
