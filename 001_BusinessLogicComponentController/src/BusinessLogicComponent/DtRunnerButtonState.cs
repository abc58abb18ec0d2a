namespace BusinessLogicComponent
{
    using System;
    using System.Threading;

    /// <summary>
    /// Состояние кнопки отправки данных на DT Runner.
    /// </summary>
    public class DtRunnerButtonState
    {
        private readonly TimeSpan blockTimeout;
        private DateTime lastBlockTime;

        /// <summary>
        /// Создает экземпляр <see cref="DtRunnerButtonState"/>.
        /// </summary>
        /// <param name="timeOutInSeconds">Таймаут используемый, чтобы разблокировать кнопку, если нет ответа от сервиса.
        /// -1 – для бесконечного таймаута.</param>
        public DtRunnerButtonState(int timeOutInSeconds)
        {
            // -1 means no timeout; any value below -1 is rejected.
            if (timeOutInSeconds < -1)
            {
                throw new ArgumentOutOfRangeException(nameof(timeOutInSeconds));
            }

            this.blockTimeout = timeOutInSeconds == -1
                ? Timeout.InfiniteTimeSpan
                : TimeSpan.FromSeconds(timeOutInSeconds);
        }

        /// <summary>Заблокирована ли кнопка.</summary>
        public bool IsButtonBlocked { get; private set; }

        /// <summary>
        /// Заблокировать кнопку.
        /// </summary>
        public void BlockButton()
        {
            this.lastBlockTime = DateTime.UtcNow;
            this.IsButtonBlocked = true;
        }

        /// <summary>
        /// Разблокировать кнопку.
        /// </summary>
        public void UnblockButton()
        {
            this.IsButtonBlocked = false;
        }

        /// <summary>
        /// Таймаут для разблокировки кнопки истек?
        /// </summary>
        /// <returns><see langword="true"/> - Да: кнопка заблокирована и таймаут истек. Иначе - <see langword="false"/>.</returns>
        public bool IsButtonTimeoutExpired()
        {
            // With an infinite timeout a blocked button never expires and stays blocked until
            // UnblockButton.
            return this.IsButtonBlocked && this.blockTimeout != Timeout.InfiniteTimeSpan && (DateTime.UtcNow - this.lastBlockTime) > blockTimeout;
        }
    }
}
