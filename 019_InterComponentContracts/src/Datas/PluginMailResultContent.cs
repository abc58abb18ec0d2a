/*
 * Carries one content string set to empty in the constructor; Copy overwrites it from another
 * PluginMailResultContent instance.
 */
namespace InterComponentContracts.Datas
{
    public class PluginMailResultContent : ComponentBase.Data
    {
        public string content;

        public PluginMailResultContent()
        {
            this.content = string.Empty;
        }

        public override void Copy(ComponentBase.Data data)
        {
            this.content = ((PluginMailResultContent)data).content;
        }
    }
}
