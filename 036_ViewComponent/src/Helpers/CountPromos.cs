/*
 * Counts promos where a loyalty promo counts only when
 * settings.DevParams.LoyaltyNumberRemoveAllowed is true, and every other promo always counts. For
 * example, three promos with one loyalty entry give 2 with the flag off and 3 with it on.
 */
namespace ViewComponent.Helpers
{
    using System.Collections.Generic;

    using InterComponentContracts.Dto;

    using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

    internal class CountPromos
    {
        public int GetInt(List<QrInfo> promos, Settings settings)
        {
            var result = 0;
            foreach (var promo in promos)
            {
                if (!promo.IsLoyalty || settings.DevParams.LoyaltyNumberRemoveAllowed)
                {
                    result++;    
                }
            }

            return result;
        }
    }
}
