using System;

namespace BusinessLogicComponent.Controller
{
    /// <summary>
    /// Информация о локальном блюде из заказа для комбо
    /// </summary>
    public class AvailableInternalItem
    {
        /// <summary>
        /// ID элемента
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();

        /// <summary>
        /// Номер в последовательности быстрых блюд
        /// </summary>
        public int SequenceId { get; set; }

        /// <summary>
        /// Набор модификаторов блюда
        /// </summary>
        public string[] Modifiers { get; set; } = Array.Empty<string>();

        /// <summary>
        /// ID шаблона комбо, с которым сопоставлен элемент
        /// </summary>
        public Guid? MatchingComboTemplateId { get; set; }

        /// <summary>
        /// Было ли блюдо разделено. Разделённое блюдо повторно не сопоставляется для удаления.
        /// </summary>
        public bool WasSplit { get; set; }
    }
}
