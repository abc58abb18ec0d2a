/*
 * Samples system and process load once a second on Windows. The constructor creates four
 * performance counters and an auto-reset one-second timer whose Tick handler refreshes four
 * integer properties. On other platforms, or when setup throws, no timer exists and the properties
 * stay zero. Disable stops sampling and zeroes the values, while Dispose only stops the timer.
 */
using System;
using System.Diagnostics;
using NLog;
using System.Timers;
using System.Runtime.InteropServices;

namespace ComponentsLightning.PerformanceMeasurement
{
    public class PerformanceMemCpu : IDisposable {
        private readonly System.Timers.Timer timer;
        private readonly PerformanceCounter cpuCounter;
        private readonly PerformanceCounter ramCounter;
        private readonly PerformanceCounter thisProcessRamCounter;
        private readonly PerformanceCounter thisProcessCpuCounter;

        private readonly Process thisProcess;

        public PerformanceMemCpu(Logger perfLogger) {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {

                try {
                    this.thisProcess = Process.GetCurrentProcess();

                    cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                    ramCounter = new PerformanceCounter("Memory", "Available MBytes");

                    // The process counters are bound to the counter instance named after this
                    // process.
                    this.thisProcessRamCounter = new PerformanceCounter("Process", "Working Set", this.thisProcess.ProcessName);
                    this.thisProcessCpuCounter = new PerformanceCounter("Process", "% Processor Time", this.thisProcess.ProcessName);

                    this.timer = new System.Timers.Timer(1000);
                    this.timer.AutoReset = true;
                    this.timer.Elapsed += Tick;
                    this.timer.Start();
                }
                catch (Exception ex) {

                    this.TotalCpuUsagePercent = 0;
                    this.TotalFreeMemMb = 0;
                    this.ThisProcMemUsageMb = 0;
                    this.ThisProcCpuUsagePercent = 0;

                    perfLogger.Error(ex);

                }
            } else {

                this.TotalCpuUsagePercent = 0;
                this.TotalFreeMemMb = 0;
                this.ThisProcMemUsageMb = 0;
                this.ThisProcCpuUsagePercent = 0;
                
            }

        }

        public int TotalFreeMemMb { get; private set; }

        public int TotalCpuUsagePercent { get; private set; }

        public int ThisProcMemUsageMb { get; private set; }

        public int ThisProcCpuUsagePercent { get; private set; }

        private void Tick(object sender, ElapsedEventArgs e)
        {
            // Any sampling error is swallowed. Properties set before the failure keep their new
            // values, and the rest keep their previous ones.
            try {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {

                    // Readings are truncated to int.
                    this.TotalCpuUsagePercent = (int)cpuCounter.NextValue();
                    this.TotalFreeMemMb = (int)ramCounter.NextValue();

                    // Working Set is in bytes, so dividing twice by 1024 gives megabytes; for
                    // example, 209715200 bytes becomes 200.
                    this.ThisProcMemUsageMb = (int)(this.thisProcessRamCounter.NextValue() / 1024.0f / 1024.0f);
                    this.ThisProcCpuUsagePercent = (int)this.thisProcessCpuCounter.NextValue();

                    // Per-process CPU time is summed over all cores and can pass 100 on multi-core
                    // machines, so both percentages are capped at 100.
                    if (this.ThisProcCpuUsagePercent > 100) {
                        this.ThisProcCpuUsagePercent = 100;
                    }

                    if (this.TotalCpuUsagePercent > 100) {
                        this.TotalCpuUsagePercent = 100;
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        public void Dispose()
        {
            this.timer?.Stop();
        }

        internal void Disable() {
            try {
                // If no timer was created, Stop throws and the empty catch skips the resets. The
                // properties are still zero in that case, because only Tick ever updates them.
                this.timer.Stop();

                this.TotalCpuUsagePercent = 0;
                this.TotalFreeMemMb = 0;
                this.ThisProcMemUsageMb = 0;
                this.ThisProcCpuUsagePercent = 0;
            }
            catch {

            }
        }
    }
}
