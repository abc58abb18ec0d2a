/*
 * Plain holder of a revision number and a success flag, both set by the constructor and writable
 * afterwards.
 */
namespace InterComponentContracts.Datas
{
	public class ConfigurationDownloadResult
	{
		public int RevisionNumber { get; set; }
		public bool IsSuccessDownloaded { get; set; }
		
		public ConfigurationDownloadResult(int revisionNumber, bool isSuccessDownloaded)
		{
			RevisionNumber = revisionNumber;
			IsSuccessDownloaded = isSuccessDownloaded;
		}
	}
}
