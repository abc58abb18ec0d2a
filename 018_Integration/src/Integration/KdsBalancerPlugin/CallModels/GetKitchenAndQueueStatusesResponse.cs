/*
 * Extends the shared error fields with nested kitchen records, and each kitchen lists its own
 * queue records; both levels carry an id, name and active flag.
 */
using System;

namespace Integration.KdsBalancerPlugin.CallModels;

public sealed record GetKitchenAndQueueStatusesResponse : BaseResponse
{
    /// <summary>
    /// Starts as an empty array rather than null when not initialized.
    /// </summary>
    public KitchenInfo[] Kitchens { get; init; } = Array.Empty<KitchenInfo>();
}

public sealed record KitchenInfo
{
    public Guid Id { get; init; }

    public string? Name { get; init; }

    public bool IsActive { get; init; }

    public QueueInfo[] Queues { get; init; } = Array.Empty<QueueInfo>();
}

public sealed record QueueInfo
{
    public Guid Id { get; init; }

    public int Code { get; init; }

    public string? Name { get; init; }

    public bool IsActive { get; init; }

    public string? TypeName { get; init; }
}
