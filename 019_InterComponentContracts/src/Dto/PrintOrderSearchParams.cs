using System;

namespace InterComponentContracts.Dto
{
    /// <summary>
    /// параметры поиска печати заказа
    /// </summary>
    public class PrintOrderSearchParams
    {
        /// <summary>
        /// Выбранная дата
        /// </summary>
        public DateTime SelectedDate { get; set; }

        /// <summary>
        /// Выбранная касса
        /// </summary>
        public int SelectedCashRegisterNum { get; set; }

        /// <summary>
        /// Минимальная сумма
        /// </summary>
        public int? OrderMinSum { get; set; }

        /// <summary>
        /// Максимальная сумма
        /// </summary>
        public int? OrderMaxSum { get; set; }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public PrintOrderSearchParams()
        {

        }

        /// <summary>
        /// Преобразовать в текстовую строку для комаанды
        /// </summary>
        /// <returns>строка команды</returns>
        public string ToCommand()
        {
            // The layout is "name date cash min max" with single spaces; a null sum is written as
            // an empty field, e.g. "... 5  100" when there is no minimum. The round-trip "O" date
            // has no spaces, so it stays one field for the parser.
            return "GetPastOrdersByParamsForPrint " + string.Format("{0:O} ", SelectedDate) + string.Format("{0} ", SelectedCashRegisterNum) + string.Format("{0} ", OrderMinSum) + string.Format("{0}", OrderMaxSum);
        }

        /// <summary>
        /// Конструктор объекта из текстового представления параметров
        /// </summary>
        /// <param name="command">текстовое представление параметров</param>
        public PrintOrderSearchParams(string command)
        {
            try
            {
                // The fields are read by position after splitting on spaces; two spaces in a row
                // give an empty field, which is read as a null sum.
                var commandArgs = command.Split(' ');
                SelectedDate = DateTime.Parse(commandArgs[1]);
                SelectedCashRegisterNum = Int32.Parse(commandArgs[2]);
                OrderMinSum = string.IsNullOrEmpty(commandArgs[3]) ? null : Int32.Parse(commandArgs[3]);
                OrderMaxSum = string.IsNullOrEmpty(commandArgs[4]) ? null : Int32.Parse(commandArgs[4]);
            }
            catch (Exception e)
            {
                // Every parse or index failure, including a null command, becomes this single
                // message, and the original exception is not kept.
                throw new Exception("Wrong GetPastOrdersByParamsForPrint command");
            }
        }
    }
}
