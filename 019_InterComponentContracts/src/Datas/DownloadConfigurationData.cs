/*
 * Carries one integer request value; Copy overwrites it from another DownloadConfigurationData
 * instance.
 */
namespace InterComponentContracts.Datas
{
    public class DownloadConfigurationData : ComponentBase.Data
    {
        public int Request { get; set; }

        public override void Copy(ComponentBase.Data data)
        {
            Request = ((DownloadConfigurationData)data).Request;
        }
    }
}
