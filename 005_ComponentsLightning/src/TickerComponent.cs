using System.Threading;

#pragma warning disable
namespace ComponentsLightning
{
    /// <summary>
    /// Компонент, рассылаающий сообщения каждые n мс
    /// </summary>
    public class TickerComponent : Component
    {
        /// <summary>
        /// Состояния компонента
        /// </summary>
        private enum States
        {
            /// <summary>
            /// The only state, so the tick output is ready whenever the component is idle.
            /// </summary>
            SendTick
        }

        /// <summary>
        /// Текущее состояние компонента
        /// </summary>
        private States ComponentState { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public TickerComponent()
        {
            Data.OutputTickerMessage message = new Data.OutputTickerMessage(this);
            messages.Add(message);
        }

        /// <summary>
        /// Инициализация источника сообщений
        /// </summary>
        public override void Init()
        {
            ComponentState = States.SendTick;
        }

        /// <summary>
        /// Выходное условие, состояние
        /// </summary>
        public bool OutputTickerCondition()
        {
            return ComponentState == States.SendTick;
        }

        /// <summary>
        /// Выходное действие, пауза перед следующим тиком
        /// </summary>
        public void OutputTickerAction()
        {
            // Spaces out the ticks; the next tick is possible only after this Work ends and
            // conditions are recalculated.
            Thread.Sleep(1000);
            ComponentState = States.SendTick;
        }
    }
}
