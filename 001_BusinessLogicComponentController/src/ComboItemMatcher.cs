using System;
using System.Collections.Generic;
using System.Linq;

namespace BusinessLogicComponent.Controller
{
    /// <summary>
    /// Класс для выполнения алгоритма поиска наибольшей возможной комбинации для сопоставления блюд и модификаторов
    /// </summary>
    public class ComboItemMatcher
    {
        /// <summary>
        /// Bipartite matching of order dishes to combo step templates; the result pairs as many
        /// templates with distinct allowed dishes as possible.
        /// </summary>
        public ComboItemMatchingResult Calculate(List<AvailableInternalItem> availableItems, List<ComboStepTemplate> requiredTemplates)
        {
            var result = new ComboItemMatchingResult();
            // Empty input gives a zero count, which the caller treats as not enough matches.
            if (availableItems.Count == 0 || requiredTemplates.Count == 0)
                return result;

            int availableItemsCount = availableItems.Count;
            int requiredTemplatesCount = requiredTemplates.Count;
            List<int>[] graph = BuildGraph(availableItems, requiredTemplates);
            // matches is indexed by template and holds a dish index, or -1 when no dish is
            // assigned.
            int[] matches = new int[requiredTemplatesCount];

            for (int i = 0; i < requiredTemplatesCount; i++)
            {
                matches[i] = -1;
            }

            for (int i = 0; i < availableItemsCount; i++)
            {
                // Visited marks are reset for each dish, as every augmenting path search starts
                // fresh.
                bool[] used = new bool[availableItemsCount];
                TryFindMatch(i, graph, used, matches);
            }

            for (int j = 0; j < requiredTemplatesCount; j++)
            {
                if (matches[j] != -1)
                {
                    var added = requiredTemplates[j].Id;
                    var future = availableItems[matches[j]].Id;
                    result.Matchings[added] = future;
                    // Both directions are stored, so later lookups by template id or by dish id
                    // each take one step.
                    result.ReverseMatchings[future] = added;
                    result.Count++;
                }
            }

            return result;
        }

        /// <summary>
        /// Формирование графа соединения блюд и шаблонов комбо-набора, если
        /// модификаторы блюда не запрещены шаблоном.
        /// </summary>
        /// <param name="availableItems">Доступные блюда.</param>
        /// <param name="requiredTemplates">Необходимые шаблоны для удовлетворения.</param>
        /// <returns></returns>
        private List<int>[] BuildGraph(List<AvailableInternalItem> availableItems, List<ComboStepTemplate> requiredTemplates)
        {
            var availableItemsCount = availableItems.Count;
            var requiredTemplatesCount = requiredTemplates.Count;

            var graph = new List<int>[availableItemsCount];

            for (var i = 0; i < availableItemsCount; i++)
            {
                graph[i] = new List<int>();
                for (var j = 0; j < requiredTemplatesCount; j++)
                {
                    // An edge exists only when the dish has none of the template's forbidden
                    // modifiers.
                    if (IsCompatible(availableItems[i].Modifiers, requiredTemplates[j].ForbiddenModifiers))
                    {
                        graph[i].Add(j);
                    }
                }
            }

            return graph;
        }

        /// <summary>
        /// Метод проверяет условия доступности блюда для шаблона.
        /// </summary>
        /// <param name="itemModifiers">Модификации блюда.</param>
        /// <param name="forbiddenModifiers">Запрещенные модификаторы для конкретного шаблона.</param>
        /// <returns></returns>
        private bool IsCompatible(string[] itemModifiers, string[] forbiddenModifiers)
        {
            // Null or empty forbidden lists allow any dish.
            if (forbiddenModifiers == null || forbiddenModifiers.Length == 0)
                return true;

            HashSet<string> forbiddenSet = new HashSet<string>(forbiddenModifiers);

            foreach (string modifier in itemModifiers)
            {
                if (forbiddenSet.Contains(modifier))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Рекурсивный алгоритм Куна. Ищет увеличивающий путь в графе для вершины левой доли: путь есть, если
        /// среди смежных с ней правых вершин имеется либо свободная вершина, либо вершина, принадлежащая другой паре,
        /// из которой можно пустить увеличивающий путь - в таком случае делается инвертирование путей, и получается еще одна пара.
        /// </summary>
        /// <param name="itemIndex">вершина левой доли</param>
        /// <param name="graph">граф смежных вершин  (список индексов смежных вершин отдельно для каждой левой вершины)</param>
        /// <param name="used">была ли пройдена вершина</param>
        /// <param name="matching">присоединения для правых вершин</param>
        /// <returns>имеется ли для вершины левой доли увеличивающий путь</returns>
        private bool TryFindMatch(int itemIndex, List<int>[] graph, bool[] used, int[] matching)
        {
            if (used[itemIndex])
                return false;
            
            //Помечаем, что обрабатывали
            used[itemIndex] = true; 

            //Пробуем запустить увеличивающую цепь из смежных вершин 
            foreach (var templateMatch in graph[itemIndex])
            {
                // An occupied template is taken over only when its current dish can move to
                // another template along an augmenting path.
                if (matching[templateMatch] != -1 && !TryFindMatch(matching[templateMatch], graph, used, matching))
                {
                    continue;
                }

                // Если получилось запустить цепь, получаем соединение
                matching[templateMatch] = itemIndex; 
                return true;
            }

            return false;
        }
    }
}
