/*
 * Identifies an input element by a string id and its input type.
 */
using FrontLightning.Common.Enums;


namespace POS.Models.Interfaces;

public interface IInputInfo : IInfo
{
    InputType Type { get; set; }
    string Id { get; set; }
}
