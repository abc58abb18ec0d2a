/*
 * Pays an order with an employee-meal tender, after checking the employee's meal limits per
 * category. It takes the tender from the user action and counts meals by category from the
 * employee's past orders and from the non-deleted printed items of the current order. It keeps
 * only categories present in the current order and sums each category. If any sum exceeds its
 * configured limit, a message is stored on the employee data and the limits yes/no screen opens;
 * otherwise the tender is paid at once.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using System.Collections.Generic;
using System.Linq;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonAddEmployeeTender : ButtonBase
    {
        public ButtonAddEmployeeTender(BusinessLogicControllerComponent controller) : base(controller)
        {
        }

        public override void Action()
        {
            // An employee must be selected first; without one, nothing else runs and no tender is
            // stored.
            if (Controller.EmployeeTabNumberData == null)
            {
                Controller.ShowError("Выберите сотрудника", true);
                return;
            }
            // The second action token must parse as an integer, or int.Parse throws before any
            // counting.
            Controller.EmployeeTabNumberData.Tender = int.Parse(Controller.ControllerUserAction.Split(' ')[1]);

            var past = PastOrdersToMealCount(Controller.EmployeeTabNumberData.EmployeeOrders);
            var cur = CurOrderToMealCount(Controller.OrderNew.InternalOrder);
            var all = past.Concat(cur);
            //Исключаем категории, которых нет в заказе
            all = RemoveNotInCurrentOrder(all, cur);
            // Sums amounts per category across past and current items. For example, past 1 and
            // current 2 in "Soup" gives ("Soup", 3).
            var countsByCatList = all.GroupBy(x => x.MealCategory).Select(x => new KeyValuePair<string, int>(x.Key, x.Sum(y => y.Amount))).ToList();
            var foodLimits = Controller.Settings.EmployeeMealGroupOptions.Operators;
            if (!CheckLimits(countsByCatList, foodLimits, out var overLimits))
            {
                Controller.EmployeeTabNumberData.LimitsMessage = MakeMessage(overLimits);
                Controller.ChangeScreen(string.Empty, WindowState.EmployeeLimitsYesNo, true);
                return;
            }
            // Reached only when every category is within its limit.
            Controller.PayEmployeeFoodTender();
        }

        /// <summary>
        /// Keeps a count only when its category also appears in the current order, so past
        /// categories that are not being bought now cannot block payment.
        /// </summary>
        private IEnumerable<EmpCountMeal> RemoveNotInCurrentOrder(IEnumerable<EmpCountMeal> allCounts, List<EmpCountMeal> curCounts)
        {
            return allCounts.Where(a => curCounts.Any(c => c.MealCategory == a.MealCategory));
        }

        private string MakeMessage(List<EmpCountMealOverLimit> overLimits)
        {
            // Each over-limit category becomes one quoted entry with its allowed and actual
            // amounts, and the entries are joined with commas.
            var listMesseges = overLimits.Select(x => $"\"{x.MealCategory}\" (разрешено {x.AllowedAmount}, по факту {x.Amount})");
            var merged = string.Join(", ", listMesseges);
            return $"Проверка заказов за последние 12 часов. Превышен лимит по группе {merged}";
        }

        /// <summary>
        /// Compares each category sum with the first limit whose Name equals the category.
        /// Categories without a limit always pass, and a sum equal to the limit passes: with limit
        /// 2, a sum of 2 is fine but 3 is over.
        /// </summary>
        private bool CheckLimits(List<KeyValuePair<string, int>> countsByCat, List<EmployeeMealGroupOption> foodLimits, out List<EmpCountMealOverLimit> overLimits)
        {
            overLimits = new List<EmpCountMealOverLimit>();
            var limitsOk = true;
            foreach (var actualCount in countsByCat)
            {
                var maybeLimit = foodLimits.FirstOrDefault(x => x.Name == actualCount.Key);
                if (maybeLimit != null && actualCount.Value > maybeLimit.Value)
                {
                    limitsOk = false;
                    overLimits.Add(new EmpCountMealOverLimit { MealCategory = actualCount.Key, AllowedAmount = maybeLimit.Value, Amount = actualCount.Value });
                }
            }
            return limitsOk;
        }

        /// <summary>
        /// An item is counted only if it carries the property whose Id equals the configured
        /// meal-group option name; that property's value becomes the category.
        /// </summary>
        private List<EmpCountMeal> PastOrdersToMealCount(PastOrderDto[] pastOrders)
        {
            var list = new List<EmpCountMeal>();
            foreach (var pastOrder in pastOrders)
            {
                foreach (var item in pastOrder.Items)
                {
                    var property = item.Properties.FirstOrDefault(x => x.Id == Controller.Settings.Common.EmployeeMealGroupOptionName);
                    if (property != null)
                    {
                        list.Add(new EmpCountMeal { Name = item.Name, Amount = item.Amount, MealCategory = property.Value });
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Applies the same mapping as for past orders, over the current order's printed items with
        /// deleted ones skipped.
        /// </summary>
        public List<EmpCountMeal> CurOrderToMealCount(InternalOrder internalOrder)
        {
            var list = new List<EmpCountMeal>();
            foreach (var item in internalOrder.PrintedItems.Where(x => !x.Deleted))
            {
                var property = item.Properties.FirstOrDefault(x => x.Id == Controller.Settings.Common.EmployeeMealGroupOptionName);
                if (property != null)
                {
                    list.Add(new EmpCountMeal { Name = item.Name, Amount = item.Amount, MealCategory = property.Value });
                }
            }
            return list;
        }
    }

    /// <summary>
    /// One item's amount tagged with its meal category.
    /// </summary>
    public class EmpCountMeal
    {
        public string Name { get; set; }
        public string MealCategory { get; set; }
        public int Amount { get; set; }
    }

    /// <summary>
    /// A category whose summed amount exceeded its allowed amount, kept for the message.
    /// </summary>
    public class EmpCountMealOverLimit
    {
        public string MealCategory { get; set; }
        public int Amount { get; set; }
        public int AllowedAmount { get; set; }
    }
}
