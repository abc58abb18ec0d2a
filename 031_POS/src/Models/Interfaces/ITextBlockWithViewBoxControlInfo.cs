/*
 * Control info that adds only a text alignment string to the base control info.
 */
using System;

namespace POS.Models.Interfaces
{
    public interface ITextBlockWithViewBoxControlInfo : IControlInfo, IInfo
    {
        String TextAligment { get; set; }
    }
}
