/*
 * Carries one flag, read and written as the JSON key "deleted".
 */
using Newtonsoft.Json;

namespace InterComponentContracts.Dto.Kitchen
{
    public class KdsBalancerDataDto
    {
        [JsonProperty("deleted")]
        public bool Deleted { get; set; }
    }
}
