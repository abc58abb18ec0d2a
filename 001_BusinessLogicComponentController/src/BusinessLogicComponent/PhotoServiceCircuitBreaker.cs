/*
 * Stops requests to the photo service for a set time after a failure. Open blocks requests and
 * starts the timer, and CanMakeRequest lets requests through again once that time has passed.
 */
namespace BusinessLogicComponent
{
    using System;
    using System.Diagnostics;

    public class PhotoServiceCircuitBreaker
    {
        private TimeSpan errorTimeThreshold;
        private readonly Stopwatch timer = new Stopwatch();
        private bool isOpened;

        public PhotoServiceCircuitBreaker(int errorTimeThresholdInSeconds)
        {
            this.errorTimeThreshold = TimeSpan.FromSeconds(errorTimeThresholdInSeconds);
        }

        public bool CanMakeRequest()
        {
            // The breaker closes itself on the first check after the threshold has passed, for
            // example after 30 seconds; Reset can also close it earlier.
            if (this.isOpened
                && this.IsErrorTimeThresholdExceeded())
            {
                this.Reset();
            }

            return !this.isOpened;
        }

        public void Open()
        {
            this.timer.Restart();
            this.isOpened = true;
        }

        public void Reset()
        {
            this.isOpened = false;
            this.timer.Stop();
        }

        private bool IsErrorTimeThresholdExceeded()
        {
            return this.timer.Elapsed > this.errorTimeThreshold;
        }
    }
}
