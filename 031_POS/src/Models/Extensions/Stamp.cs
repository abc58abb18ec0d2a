/*
 * Captures one paired reading of wall-clock time and a process's processor time, serializable as
 * JSON.
 */
namespace POS.Models.Extensions;

using System;
using System.Diagnostics;
using System.Text.Json.Serialization;

public record Stamp
{
    [JsonInclude]
    public DateTime Dt { get; set; }

    [JsonInclude]
    public double TotalMs { get; set; }

    public static Stamp Now(Process proc)
    {
        // Dt is local time, and TotalMs is the cumulative processor time proc has used since it
        // started.
        return new Stamp { Dt = DateTime.Now, TotalMs = proc.TotalProcessorTime.TotalMilliseconds };
    }
}
