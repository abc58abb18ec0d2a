namespace BusinessLogicComponent
{
    using System;

    /// <summary>
    /// Правило проверки дополнительных данных при оплате.
    /// </summary>
    public class ValidationRule
    {
        /// <summary>
        /// Функция, возвращающая <c>false</c>, если правило нарушается.
        /// </summary>
        public Func<bool> ValidationFunction { get; set; }

        /// <summary>
        /// Действие, если правило не выполняется.
        /// </summary>
        public Action FalseResultAction { get; set; }

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="ValidationRule"/>.
        /// </summary>
        /// <param name="validationFunction">Функция, возвращающая <c>false</c>, если правило нарушается.</param>
        /// <param name="falseResultAction">Действие, если правило не выполняется.</param>
        public ValidationRule(Func<bool> validationFunction, Action falseResultAction)
        {
            // Both delegates are stored as given, and null is not rejected.
            this.ValidationFunction = validationFunction;
            this.FalseResultAction = falseResultAction;
        }
    }
}
