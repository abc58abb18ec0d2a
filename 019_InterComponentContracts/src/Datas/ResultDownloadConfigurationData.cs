/*
 * Wraps one ConfigurationDownloadResult, null until assigned; after Copy both instances refer to
 * the same result object.
 */
namespace InterComponentContracts.Datas
{
	public class ResultDownloadConfigurationData : ComponentBase.Data
	{
        public ConfigurationDownloadResult DownloadResult;

        public override void Copy(ComponentBase.Data data)
        {
            DownloadResult = ((ResultDownloadConfigurationData)data).DownloadResult;
        }
    }
}
