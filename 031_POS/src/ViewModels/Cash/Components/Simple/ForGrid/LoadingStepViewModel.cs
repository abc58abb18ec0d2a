using System;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using LoadingStatus.UI.DataTypes;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid
{
    /// <summary>
    /// Шаг загрузки для списка статусов: цвет шага, если он задан, иначе по состоянию; сообщение
    /// делится на строки.
    /// </summary>
    public class LoadingStepViewModel : ILoadingComponent
    {
        public LoadingStepViewModel(LoadProgressStep step)
        {
            Title = step.StepName;
            Status = step.StatusText;
            // An explicit color wins over the status color. A whitespace-only color counts as
            // unset, and an unlisted status gives Transparent.
            Color = !string.IsNullOrWhiteSpace(step.Color) ? step.Color : step.StatusType switch
            {
                InitializationStageStatus.Completed => "LightGreen",
                InitializationStageStatus.CompletedWithWarnings => "Yellow",
                InitializationStageStatus.Error => "LightSalmon",
                InitializationStageStatus.InProgress => "LightBlue",
                _ => "Transparent"
            };
            // Lines split on both CRLF and LF, and blank lines are dropped. For example,
            // "a\r\n\r\nb" becomes ["a", "b"].
            Messages = string.IsNullOrEmpty(step.Message)
                ? Array.Empty<string>()
                : step.Message.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        public string Title { get; }

        public string Status { get; }

        public string Color { get; }

        public string[] Messages { get; }
    }
}
