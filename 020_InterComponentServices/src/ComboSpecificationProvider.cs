/*
 * Serves combo specifications from a client and keeps the last non-empty result in the
 * process-wide MemoryCache.Default under a fixed key with no time expiry. GetAvailableCombos
 * always asks the client and refreshes the cache. The two Find methods read the cache first and go
 * to the client only when nothing is cached, so they see the list as of the last non-empty fetch.
 */
using System.Linq;
using System.Collections.Generic;
using Brarovo.Front.Api.Integration.Combo;
using Brarovo.Front.Api.Integration.Combo.Common;
using System.Runtime.Caching;
using System;
using Brarovo.Front.Api.TordeNo.Common;
using NLog;

namespace InterComponentServices
{
    public class ComboSpecificationProvider
    {
        public ComboSpecificationProvider(ILogger log, IComboSpecificationClient comboSpecificationClient)
        {
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.comboSpecificationClient = comboSpecificationClient ?? throw new ArgumentNullException(nameof(comboSpecificationClient));
        }

        public IReadOnlyList<ComboSpecification> GetAvailableCombos()
        {
            var combos = comboSpecificationClient.GetCombos();
            // An empty result leaves the cache as it was, so the earlier non-empty list stays
            // available for lookups.
            if (combos.Any())
            {
                cache.Set(CacheKey, combos, DateTimeOffset.MaxValue);
            }

            return combos;
        }

        private IReadOnlyList<ComboSpecification> GetAvailableCachedCombos()
        {
            // The "as" cast yields null both for a missing entry and for an entry of another type,
            // and either case falls through to the client.
            var combos = cache.Get(CacheKey) as IReadOnlyList<ComboSpecification>;

            if (combos != null)
            {
                return combos;
            }

            log.Warn("There are no cached combos, and the request will be made from the real data source.");
            // If the client keeps returning an empty list, nothing gets cached, and every lookup
            // calls the client again.
            return GetAvailableCombos();
        }

        public ComboSpecification FindComboSpecificationByCode(string comboCode)
        {
            if (string.IsNullOrWhiteSpace(comboCode))
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(comboCode));

            // Codes are compared with string equality, which is case-sensitive. With duplicate
            // codes the first in list order wins, and null is returned when nothing matches.
            return GetAvailableCachedCombos()
                .FirstOrDefault(bx => bx.Code == comboCode);
        }

        /// <summary>
        /// The id is not validated. A miss returns null.
        /// </summary>
        public ComboSpecification FindComboBySourceActionId(Guid sourceActionId)
        {
            return GetAvailableCachedCombos()
                .FirstOrDefault(bx => bx.SourceActionId == sourceActionId);
        }

        private readonly ILogger log;
        private readonly IComboSpecificationClient comboSpecificationClient;
        private readonly MemoryCache cache = MemoryCache.Default;

        private const string CacheKey = "ComboServiceCachedCombos";
    }
}
