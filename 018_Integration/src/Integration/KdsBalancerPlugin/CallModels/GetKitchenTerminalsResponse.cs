/*
 * Extends the shared error fields with terminal records, each giving its mode, default flag and
 * the integer queue codes assigned to it.
 */
using System;

namespace Integration.KdsBalancerPlugin.CallModels;

public sealed record GetKitchenTerminalsResponse : BaseResponse
{
    public KitchenTerminalInfo[] Terminals { get; init; } = Array.Empty<KitchenTerminalInfo>();
}

public sealed record KitchenTerminalInfo
{
    public Guid Id { get; init; }

    public string? Name { get; init; }

    public string? Code { get; init; }

    public bool IsDefault { get; init; }

    public string? TerminalMode { get; init; }

    /// <summary>
    /// Empty by default, like the other array properties here.
    /// </summary>
    public int[] QueueCodes { get; init; } = Array.Empty<int>();
}
