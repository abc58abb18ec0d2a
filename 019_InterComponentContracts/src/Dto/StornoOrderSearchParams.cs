using System;

namespace InterComponentContracts.Dto
{
    /// <summary>
    /// Параметры для поиска заказов на стороне 
    /// </summary>
    public class StornoOrderSearchParams
    {
        /// <summary>
        /// выбранная дата
        /// </summary>
        public DateTime StornoSelectedDate { get; set; }

        /// <summary>
        /// выбранная касса
        /// </summary>
        public int StornoSelectedCashRegisterNum { get; set; }

        /// <summary>
        /// Минимальная сумма
        /// </summary>
        public int? StornoOrderMinSum { get; set; }

        /// <summary>
        /// Максимальная сумма
        /// </summary>
        public int? StornoOrderMaxSum { get; set; }

        /// <summary>
        /// Преобразовать в команду для передачи между процессами
        /// </summary>
        /// <returns>команда</returns>
        public string ToCommand()
        {
            return "GetPastOrdersByParams " + string.Format("{0:O} ", StornoSelectedDate) + string.Format("{0} ", StornoSelectedCashRegisterNum) + string.Format("{0} ", StornoOrderMinSum) + string.Format("{0}", StornoOrderMaxSum);
        }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public StornoOrderSearchParams()
        {

        }

        /// <summary>
        /// Создать из строки - команды
        /// </summary>
        /// <param name="command">команда</param>
        public StornoOrderSearchParams(string command)
        {
            try
            {
                // Same positional layout as ToCommand; an empty field means that sum has no value.
                var commandArgs = command.Split(' ');
                StornoSelectedDate = DateTime.Parse(commandArgs[1]);
                StornoSelectedCashRegisterNum = Int32.Parse(commandArgs[2]);
                StornoOrderMinSum = string.IsNullOrEmpty(commandArgs[3]) ? null : Int32.Parse(commandArgs[3]);
                StornoOrderMaxSum = string.IsNullOrEmpty(commandArgs[4]) ? null : Int32.Parse(commandArgs[4]);
            }
            catch (Exception e)
            {
                // Every parse or index failure, including a null command, becomes this single
                // message, and the original exception is not kept.
                throw new Exception("Wrong GetPastOrdersByParams command");
            }
        }
    }
}
