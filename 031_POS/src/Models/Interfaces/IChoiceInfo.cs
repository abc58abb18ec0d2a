/*
 * Holds a list of string key-value choices and an integer selected position.
 */
using System.Collections.Generic;


namespace POS.Models.Interfaces;

public interface IChoiceInfo
{
    int SelectedPosition { get; set; }
    List<KeyValuePair<string, string>> Choices { get; set; }
}
