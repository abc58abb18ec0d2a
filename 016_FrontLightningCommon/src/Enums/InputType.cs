namespace FrontLightning.Common.Enums
{
    /// <summary>
    /// Values are explicit and have gaps (4, 8, 10 and others are unused), so keep each number as
    /// it stands when adding or reordering members.
    /// </summary>
    public enum InputType
    {
        Main = 0,

        Cashier = 1,

        Additional = 2,

        AdditionalTop = 3,

        Check = 5,

        Pin = 6,

        Ingredient = 7,

        HistoryOrders = 9,

        Keyboard = 11,

        Error = 12,

        Popup = 14,

        Choice = 15,

        PaymentWait = 18,

        ApplicationClosed = 19,

        Report = 22,

        EmployeeTabNumber = 23,

        DriveThru = 24,

        MobileOrder = 25,

        Ping = 26,

        ShowSpinner = 28,

        Progress = 29,

        ProductInfo = 30,

        ProcessWait = 31,

        KitchenList = 32,

        ExpiredKitchenOrders = 33,
    }
}
