/*
 * Pairs a call result string with an action Guid, both empty by default; Copy replaces both from
 * another CallResultData.
 */
using System;

namespace InterComponentContracts.Datas
{
    public class CallResultData : ComponentBase.Data
    {
        public string callResult = string.Empty;
        public Guid actionGuid = Guid.Empty;
        
        public override void Copy(ComponentBase.Data data)
        {
            callResult = ((CallResultData)data).callResult;
            actionGuid = ((CallResultData)data).actionGuid;
        }
    }
}
