/*
 * Carries one call result string, empty by default; Copy takes it from another
 * PluginCallResultData.
 */
namespace InterComponentContracts.Datas
{
    public class PluginCallResultData : ComponentBase.Data
    {
        public string CallResult = string.Empty;

        public override void Copy(ComponentBase.Data data)
        {
            CallResult = ((PluginCallResultData)data).CallResult;
        }
    }
}
