namespace InterComponentContracts.Dto.Kitchen
{
    /// <summary>
    /// Result of GetKitchenStatuses: the kitchen groups, or an error with its message.
    /// </summary>
    public class GetKitchenStatusResult
    {
        public bool Error { get; set; }

        public string Message { get; set; }

        public KitchenStatusDto[] Kitchens { get; set; }
    }
}
