/*
 * One validation finding: its kind, severity, display text and the file it concerns. The
 * properties can only be set inside the class, so a result does not change after construction.
 */
namespace Brarovo.Front.Api.TordeNo.Configuration.Models
{
    public class ValidationResult
    {
        #region Свойства

        public ExceptionLevel ExceptionLevel { get; private set; }

        /// <summary>
        /// Выводимое сообщение
        /// </summary>
        public string Message { get; private set; }
        public ExceptionType ExceptionType { get; private set; }
        /// <summary>
        /// Together with ExceptionType, this is the grouping key used when error messages are
        /// combined.
        /// </summary>
        public string FilePath { get; private set; }
        #endregion

        #region Конструктор
        /// <summary>
        /// Конструктор для создания результата проверки
        /// </summary>
        public ValidationResult(ExceptionType exceptionType , ExceptionLevel exceptionLevel, string message, string filePath)
        {
            ExceptionType = exceptionType;
            ExceptionLevel = exceptionLevel;
            this.Message = message;
            FilePath = filePath;
        }
        #endregion

        #region Методы

        /// <summary>
        /// Only the message is returned, so the kind, level and path never appear in the rendered
        /// text.
        /// </summary>
        public override string ToString()
        {
            return Message;
        }
        #endregion
    }

}
