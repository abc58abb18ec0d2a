/*
 * Payload of a sent command and its time. Copy takes both fields from another instance, and the
 * cast throws if that instance has a different type.
 */
using System;

namespace ComponentsLightning.Data
{
    internal class HealthCheckSenderBaseData : BaseData
    {
        public string SentCommand = string.Empty;
        public DateTime SentTime;

        public override void Copy(BaseData baseData)
        {
            SentCommand = ((HealthCheckSenderBaseData)baseData).SentCommand;
            SentTime = ((HealthCheckSenderBaseData)baseData).SentTime;
        }
    }
}
