/*
 * Carries one command string, empty by default; Copy replaces it from another PluginCommandData
 * instance.
 */
namespace InterComponentContracts.Datas
{
    public class PluginCommandData : ComponentBase.Data
    {
        public string command = string.Empty;

        public override void Copy(ComponentBase.Data data)
        {
            this.command = ((PluginCommandData)data).command;
        }
    }
}
