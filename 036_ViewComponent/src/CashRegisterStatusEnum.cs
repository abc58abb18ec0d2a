namespace ViewComponent
{
    /// <summary>
    /// Состояние смены кассы, как его приносит CashTerminalData.CashRegisterStatus (статус сессии ФР):
    /// 0 - день закрыт, 1 - день открыт, 2 - открытый день идёт дольше допустимого.
    /// </summary>
    public enum CashRegisterStatusEnum
    {
        DayClosed = 0,
        DayOpened = 1,
        OpenDayRunning = 2
    }
}
