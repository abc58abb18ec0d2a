using System.Collections.Generic;

namespace POS.Models.Interfaces;

/// <summary>
/// Данные окна для отдельных элементов (тексты, списки выбора, подписи кнопок).
/// </summary>
public interface IInfosForControls
{
        string InfoText { get; set; }
        string InfoTextColor { get; set; }
        IChoiceInfo Choice { get; set; }
        IChoiceInfo ChoiceSecond { get; set; }
        Dictionary<string, string> AddtitionalTextForButton { get; set; }
        Dictionary<ITextBlockControlInfo, string> TextForTextBlock { get; set; }
        Dictionary<ITextBlockWithViewBoxControlInfo, string> TextForTextBlockWithViewBox { get; set; }
}
