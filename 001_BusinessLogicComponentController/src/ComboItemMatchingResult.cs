using System;
using System.Collections.Generic;

namespace BusinessLogicComponent.Controller
{
    /// <summary>
    /// Результат оптимальной комбинации соответствий блюд с шаблонами комбо-наборов.
    /// </summary>
    public class ComboItemMatchingResult
    {
        /// <summary>
        /// Количество соответствий.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Ссылки на сопоставленные друг с другом блюда и шаблоны
        /// </summary>
        public Dictionary<Guid, Guid> Matchings { get; } = new Dictionary<Guid, Guid>();

        /// <summary>
        /// Ссылки на сопоставленные в обратную сторону - для поиска Id соответствующего шаблона в списке соответствий
        /// </summary>
        public Dictionary<Guid, Guid> ReverseMatchings { get; } = new Dictionary<Guid, Guid>();

    }
}
