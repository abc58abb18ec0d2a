namespace InterComponentContracts.Datas
{
    /// <summary>
    /// Данные для вопроса: "Жив ли ты?"
    /// </summary>
    public class HealthCommandData : ComponentBase.Data
    {
        /// <summary>
        /// The health command travels as a plain string.
        /// </summary>
        public string healthCommand = string.Empty;

        public override void Copy(ComponentBase.Data data)
        {
            healthCommand = ((HealthCommandData)data).healthCommand;
        }
    }
}
