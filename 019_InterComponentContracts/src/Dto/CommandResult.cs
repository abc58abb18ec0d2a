using System;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace InterComponentContracts.Dto
{
    /// <summary>
    /// Данные о результате выполнения (итоге) команды на React
    /// </summary>
    public class CommandResult
    {
        /// <summary>
        /// Тип результата
        /// </summary>
        public CommandResultTypes CommandResultType { get; set; } = CommandResultTypes.Error;

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public CommandResult()
        {

        }

        /// <summary>
        /// Конструктор копирующий параметры пришедшей команды
        /// </summary>
        /// <param name="commandName"></param>
        public CommandResult(string commandName)
        {
            // Only the name is copied; the result stays Error until Ok is called.
            CommandName = commandName;
        }
        /// <summary>
        /// Имя команды
        /// </summary>
        public string CommandName { get; set; }
        /// <summary>
        /// Значение
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Код ошибки, для возможности реализации алгоритмов действий
        /// </summary>
        public CommandResultErrorCodes ErrorCode { get; set; }
        /// <summary>
        /// Сообщение-предупреждение
        /// </summary>
        public string WarningMessage { get; set; }

        /// <summary>
        /// Нужно ли выводить сообщение об ошибке на форму
        /// </summary>
        public bool IsMessageNeedToShowInUi { get; set; }
        /// <summary>
        /// Выполнение успешно
        /// </summary>
        public void Ok()
        {
            // Leaves Value and any earlier error fields as they were.
            CommandResultType = CommandResultTypes.Ok;
        }

        /// <summary>
        /// Выполнение успешно, возвращаемое значение
        /// </summary>
        /// <param name="value"></param>
        public void Ok(String value)
        {
            CommandResultType = CommandResultTypes.Ok;
            Value = value;
        }
        /// <summary>
        /// Выполнение закончилось ошибкой
        /// </summary>
        /// <param name="errorMessage"></param>
        public void Error(String errorMessage, bool needShowInUi = false)
        {
            // Overwrites the UI flag each time, so it defaults back to false unless it is passed
            // again.
            CommandResultType = CommandResultTypes.Error;
            ErrorMessage = errorMessage;
            IsMessageNeedToShowInUi = needShowInUi;
        }
    }
}
