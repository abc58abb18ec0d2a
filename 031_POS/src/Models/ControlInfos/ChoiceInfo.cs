/*
 * Holds a list of key-value choices and the index of the chosen one.
 */
using POS.Models.Interfaces;
using System.Collections.Generic;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IChoiceInfo"/>
    public class ChoiceInfo : IChoiceInfo
    {
        public int SelectedPosition { get; set; }
        public List<KeyValuePair<string, string>> Choices { get; set; }

        public ChoiceInfo()
        {
            // -1 marks that nothing is selected, because valid indices into Choices start at 0.
            SelectedPosition = -1;
            Choices = new List<KeyValuePair<string, string>>();
        }
    }
}
