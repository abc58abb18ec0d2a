namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    /// <summary>
    /// Both names default to empty strings rather than null when unset.
    /// </summary>
    public class EventLogging
    {
        /// <summary>
        /// Название журнала с сообщениями для EventViewer
        /// </summary>
        public string JournalName { get; set; } = string.Empty;

        /// <summary>
        /// Название источника с сообщениями для EventViewer
        /// </summary>
        public string SourceName { get; set; } = string.Empty;
    }
}
