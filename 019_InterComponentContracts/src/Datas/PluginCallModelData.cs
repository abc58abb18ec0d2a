/*
 * Carries one command string, empty by default; Copy overwrites it from another
 * PluginCallModelData.
 */
namespace InterComponentContracts.Datas
{
    public class PluginCallModelData : ComponentBase.Data
    {
        public string Command = string.Empty;

        public override void Copy(ComponentBase.Data data)
        {
            Command = ((PluginCallModelData)data).Command;
        }
    }
}
