/*
 * Adds a check that tells whether an order item has any component or extra whose amount differs
 * from its minimum.
 */
namespace BusinessLogicComponent
{
    using InterComponentContracts.Models;

    /// <summary>Методы расширения для внутренних элементов заказа</summary>
    public static class InternalItemExtensions
    {
        /// <summary>Были ли выбраны добавки для позиции</summary>
        public static bool IsAnyComponentSelected(this InternalItem item)
        {
            // result stays true while every amount equals its minimum and is negated at the end;
            // the first difference stops both loops. An item with no components and no extras
            // returns false.
            var result = true;
            foreach (var m in item.Components)
            {
                if (m.Amount - m.MinimumAmount != 0)
                {
                    result = false;
                    break;
                }
            }

            if (result)
            {
                foreach (var o in item.Other)
                {
                    foreach (var m in o)
                    {
                        if (m.Amount - m.MinimumAmount != 0)
                        {
                            result = false;
                            break;
                        }
                    }

                    if (!result)
                    {
                        break;
                    }
                }
            }

            return !result;
        }
    }
}
