namespace EventLogWritter
{
    /// <summary>
    /// Writes messages that must be seen outside the plugin's own log to the system event viewer.
    /// </summary>
    public interface IEventViewerLogWritter
    {
        void WriteError(string message);
    }
}
