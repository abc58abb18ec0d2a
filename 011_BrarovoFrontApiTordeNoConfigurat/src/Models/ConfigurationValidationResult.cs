/*
 * Wraps a list of validation results and renders them as one newline-joined text. Results of the
 * groupable kinds are grouped by file path and kind. A group of two or more collapses into one
 * summary line naming the file, and a single-member group prints its own message. All other
 * results are appended afterwards, one line each. HasErrors and HasCriticalErrors only inspect the
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brarovo.Front.Api.TordeNo.Common;

namespace Brarovo.Front.Api.TordeNo.Configuration.Models
{
    public class ConfigurationValidationResult
    {
        #region Поля
        private readonly List<ValidationResult> validationResults;
        /// <summary>
        /// Only these kinds are grouped; FileMissing and FileInvalid results are always printed
        /// individually.
        /// </summary>
        private readonly ExceptionType[] groupableTypes = new[] { ExceptionType.ParameterMissing, ExceptionType.ParameterInvalid, ExceptionType.SectionMissing };
        #endregion

        #region Конструктор
        public ConfigurationValidationResult(List<ValidationResult> validationResults)
        {
            // A null list is rejected here. An empty list is allowed: HasErrors is then false and
            // GetErrorMessages returns an empty string.
            this.validationResults = validationResults ?? throw new ArgumentNullException(nameof(validationResults));
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Any result counts, including NonCritical ones.
        /// </summary>
        public bool HasErrors => validationResults.Any();
        public bool HasCriticalErrors => validationResults.Any(r => r.ExceptionLevel == ExceptionLevel.Critical);
        #endregion

        #region Методы
        public string GetErrorMessages()
        {
            List<string> messages = new List<string>();

            // Grouped lines come first and individual ones after, so the output order can differ
            // from the input order.
            AddGroupedErrorMessages(messages);
            AddIndividualErrorMessages(messages);

            return string.Join(Environment.NewLine, messages);
        }

        private void AddGroupedErrorMessages(List<string> messages)
        {
            var groups = validationResults.Where(r => groupableTypes.Contains(r.ExceptionType))
                                      .GroupBy(r => new { r.FilePath, r.ExceptionType });

            foreach (var group in groups)
            {
                // For example, two ParameterMissing results for the same file become one line: the
                // SeveralParametersNotFound text, a space and the bare file name. A lone result
                // keeps its own text.
                if (group.Count() > 1)
                {
                    string filePath = group.Key.FilePath;
                    ExceptionType exceptionType = group.Key.ExceptionType;

                    string msgFormat = exceptionType switch
                    {
                        ExceptionType.ParameterMissing => CriticalMessages.SeveralParametersNotFound,
                        ExceptionType.ParameterInvalid => CriticalMessages.SeveralParametersInvalid,
                        ExceptionType.SectionMissing => CriticalMessages.SeveralSectionsNotFound,
                        _ => CriticalMessages.ConfigurationValidationUnknowError
                    };

                    // Only the file name is shown, without its directory.
                    messages.Add(msgFormat + " " + Path.GetFileName(filePath));
                }
                else
                {
                    messages.Add(group.First().ToString());
                }
            }
        }

        private void AddIndividualErrorMessages(List<string> messages)
        {
            var individualErrors = validationResults.Where(r => !groupableTypes.Contains(r.ExceptionType));
            messages.AddRange(individualErrors.Select(error => error.ToString()));
        }
        #endregion
    }
}
