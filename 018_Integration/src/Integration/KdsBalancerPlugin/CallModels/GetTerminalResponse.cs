/*
 * Does not derive from BaseResponse, so it carries only an error flag and a Terminal array, with
 * no message.
 */
using System;
using Newtonsoft.Json;

namespace Integration.KdsBalancerPlugin.CallModels;

public sealed record GetTerminalResponse
{
    public bool Error { get; init; }

    public Terminal[] Data { get; init; } = Array.Empty<Terminal>();
}
