using System;
using Integration.AdvPlugin.Common;
using Newtonsoft.Json;

namespace Integration.AdvPlugin
{
    public partial class AdvService
    {
        /// <summary>
        /// The plugin's suggestions for the order. Like the other calls it never throws: a failed call
        /// or a reply that does not parse gives no suggestions.
        /// </summary>
        public GetOrderTipsResponse GetOrderTips(Guid orderId)
        {
            var serializedObject = JsonConvert.SerializeObject(new { OrderId = orderId });
            log.Info("{0} request sent: {1}", "GetOrderTips", serializedObject);
            try
            {
                var responseString = operationService.CallExternalOperation<string, string>(pluginModuleId, ServiceName, "GetOrderTips", serializedObject);
                log.Info("{0} response received: {1}", "GetOrderTips", responseString);
                return JsonConvert.DeserializeObject<GetOrderTipsResponse>(responseString ?? string.Empty) ?? new GetOrderTipsResponse();
            }
            catch (Exception ex)
            {
                log.Warn(ex);
                return new GetOrderTipsResponse();
            }
        }
    }
}
