/*
 * Pairs a plugin call result string with an action Guid. Both start empty, and Copy overwrites
 * both from another PluginData instance.
 */
using System;

namespace InterComponentContracts.Datas
{
    /// <summary>
    /// Данные плагинов для контроллера
    /// </summary>
    public class PluginData : ComponentBase.Data
    {
        public string callResult = string.Empty;
        public Guid actionGuid = Guid.Empty;
        
        public override void Copy(ComponentBase.Data data)
        {
            callResult = ((PluginData)data).callResult;
            actionGuid = ((PluginData)data).actionGuid;
        }
    }
}
