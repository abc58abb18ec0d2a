namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    /// <summary>
    /// Класс с моделями, для DTRunner.
    /// </summary>
    public class DTRunnerOptions
    {
        /// <summary>
        /// Включен или нет DTRunner светофор.
        /// </summary>
        public bool DTRunnerEnabled { get; set; }

        /// <summary>
        /// Код который присваивается кассе ДТ-раннера.
        /// </summary>
        public string TerminalCodeDTRunnerActive { get; set; }

        /// <summary>
        /// Код, который присваивается другой кассе, чтобы она не принимала заказы ДТ-раннера.
        /// </summary>
        public string TerminalCodeDTRunnerInactive { get; set; }

        /// <summary>
        /// Таймаут ожидания завершения очереди в ребалансинге.
        /// </summary>
        public int RebalancingCompleteMaxResponseTimeOut { get; set; }
    }
}
