namespace InterComponentContracts.Dto.Kitchen
{
    /// <summary>
    /// Result of GetKitchenTerminals: the monitors of one kitchen group, or an error with its message.
    /// </summary>
    public class GetKitchenTerminalsResult
    {
        public bool Error { get; set; }

        public string Message { get; set; }

        public KitchenTerminalDto[] Terminals { get; set; }
    }
}
