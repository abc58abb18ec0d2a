/*
 * Gathers extra data for the controls on a screen. It holds an info text and its colour, two
 * choice lists, a string-keyed map of additional button text, and maps from text-block control
 * infos to the text each should show.
 */
using POS.Models.Interfaces;
using System.Collections.Generic;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IInfosForControls"/>
    public class InfosForControls : IInfosForControls
    {
        public string InfoText { get; set; }
        public string InfoTextColor { get; set; }

        public IChoiceInfo Choice { get; set; }
        public IChoiceInfo ChoiceSecond { get; set; }

        public Dictionary<string, string> AddtitionalTextForButton { get; set; }
        /// <summary>
        /// These maps are keyed by control info objects, so lookups depend on those types'
        /// equality, which is reference equality unless they override it.
        /// </summary>
        public Dictionary<ITextBlockControlInfo, string> TextForTextBlock { get; set; }
        public Dictionary<ITextBlockWithViewBoxControlInfo, string> TextForTextBlockWithViewBox { get; set; }


        /// <summary>
        /// Every map and both choices are created here, each choice with nothing selected, so
        /// callers can add entries straight away. The info text starts empty and its colour starts
        /// as Black.
        /// </summary>
        public InfosForControls()
        {
            InfoText = string.Empty;
            InfoTextColor = "Black";

            AddtitionalTextForButton = new Dictionary<string, string>();
            Choice = new ChoiceInfo();
            ChoiceSecond = new ChoiceInfo();
            TextForTextBlock = new Dictionary<ITextBlockControlInfo, string>();
            TextForTextBlockWithViewBox = new Dictionary<ITextBlockWithViewBoxControlInfo, string>();
        }
    }
}
