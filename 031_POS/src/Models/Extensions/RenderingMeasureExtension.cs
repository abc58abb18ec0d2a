/*
 * Measures how long the UI took to render the previous batch of data. DataRecieverNewData closes
 * the previous cycle and opens a new one with a stamp of the current process, and AddStamp records
 * the latest rendering point. All state is static, so the whole process shares one measurement.
 */
using FrontLightning.Common.Logging;
using System;
using System.Diagnostics;

namespace POS.Models.Extensions;

public static class RenderingMeasureExtension
{
    private static readonly Process _proc = Process.GetCurrentProcess();

    private static Stamp _start;

    private static Stamp _lastStamp;

    private static ILog _log;

    private static RenderInfo _lastRenderInfo;

    public static void DataRecieverNewData(ILog log)
    {
        try
        {
            if (log != null)
            {
                _log = log;
            }

            // A cycle counts only if AddStamp ran after the previous start. Otherwise, including
            // on the first call, an empty RenderInfo is stored.
            if (TryCalcRenderTime(_start, _lastStamp, out RenderInfo renderTime))
            {
                _lastRenderInfo = renderTime;
                // Characters 11 to 23 of the round-trip "O" format are the time of day,
                // HH:mm:ss.ffff.
                _log?.Info($"DataRecieverNewData, previous render info: started on {renderTime.LastRenderingStarted.ToString("O").Substring(11, 13)}, lasted: {renderTime.LastRenderingLastedMs.ToString("N0")} ms, processor time {renderTime.LastRenderingProcTimeMs.ToString("N0")} ms.");
            }
            else
            {
                _lastRenderInfo = new RenderInfo();
                _log?.Info("DataRecieverNewData, but previous render not finished yet (-1), started on " + _start?.Dt.ToString("O").Substring(11, 13));
            }

            _start = Stamp.Now(_proc);
            _lastStamp = null;
        }
        catch (Exception ex)
        {
            _log?.Error(ex.ToString());
        }
    }

    public static RenderInfo GetLastRenderTime()
    {
        if (_lastRenderInfo != null)
        {
            return _lastRenderInfo;
        }

        return new RenderInfo();
    }

    private static bool TryCalcRenderTime(Stamp start, Stamp end, out RenderInfo renderInfo)
    {
        bool timePassed = start != null && end != null;
        if (!timePassed)
        {
            renderInfo = new RenderInfo();
            return timePassed;
        }

        renderInfo = new RenderInfo();
        renderInfo.LastRenderingStarted = start.Dt;
        renderInfo.LastRenderingLastedMs = (end.Dt - start.Dt).TotalMilliseconds;
        // Wall-clock duration comes from the Dt values, and processor time from the difference of
        // TotalMs.
        renderInfo.LastRenderingProcTimeMs = end.TotalMs - start.TotalMs;
        return timePassed;
    }

    public static void AddStamp()
    {
        try
        {
            // Each call overwrites the previous stamp, so the last one before the next data
            // arrival marks the end of rendering.
            _lastStamp = Stamp.Now(_proc);
        }
        catch (Exception ex)
        {
            _log?.Error(ex.ToString());
        }
    }
}
