namespace Brarovo.Front.Api.TordeNo.Configuration.Models
{
    public enum ExceptionLevel
    {
        /// <summary>
        /// Critical errors make HasCriticalErrors true.
        /// </summary>
        Critical,
        /// <summary>
        /// Выводить как Warning в лог RK7
        /// </summary>
        NonCritical
    }
}
