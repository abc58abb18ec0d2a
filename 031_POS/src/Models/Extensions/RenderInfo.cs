/*
 * Holds JSON-serializable timings of the last rendering: its start time, elapsed milliseconds and
 * processor milliseconds.
 */
namespace POS.Models.Extensions;

using System;
using System.Text.Json.Serialization;

public record RenderInfo
{
    [JsonInclude]
    public DateTime LastRenderingStarted { get; set; } = DateTime.MinValue;

    /// <summary>
    /// Both durations start at -1 until assigned, which keeps an unmeasured rendering apart from a
    /// zero-length one.
    /// </summary>
    [JsonInclude]
    public double LastRenderingLastedMs { get; set; } = -1;

    [JsonInclude]
    public double LastRenderingProcTimeMs { get; set; } = -1;
}
