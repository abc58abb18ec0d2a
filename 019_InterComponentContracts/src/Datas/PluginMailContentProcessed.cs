/*
 * Has no fields; its Copy override ignores the source entirely.
 */
namespace InterComponentContracts.Datas
{
    public class PluginMailContentProcessed : ComponentBase.Data
    {
        public override void Copy(ComponentBase.Data data)
        {
        }
    }
}
