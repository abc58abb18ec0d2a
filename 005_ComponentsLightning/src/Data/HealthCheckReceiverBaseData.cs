/*
 * Payload of a text content and its time. Copy takes both fields from another instance, and the
 * cast throws if that instance has a different type.
 */
using System;

namespace ComponentsLightning.Data
{
    internal class HealthCheckReceiverBaseData : BaseData
    {
        public string Content = string.Empty;
        public DateTime ContentTime;

        public override void Copy(BaseData baseData)
        {
            Content = ((HealthCheckReceiverBaseData)baseData).Content;
            ContentTime = ((HealthCheckReceiverBaseData)baseData).ContentTime;
        }
    }
}
