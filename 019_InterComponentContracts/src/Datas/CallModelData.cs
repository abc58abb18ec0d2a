/*
 * Pairs a function string with an action Guid, both empty by default; Copy overwrites both from
 * another CallModelData.
 */
using System;

namespace InterComponentContracts.Datas
{
    public class CallModelData : ComponentBase.Data
    {
        public string function = string.Empty;

        public Guid actionGuid = Guid.Empty;

        public override void Copy(ComponentBase.Data data)
        {
            function = ((CallModelData)data).function;
            actionGuid = ((CallModelData)data).actionGuid;
        }
    }
}
