using Entities.Enums;

namespace BusinessLogicComponent.Controller
{
  /// <summary>
  /// Класс логики для работы официанта в окне (АВТО)
  /// </summary>
  public class DriveThruLogic
  {
    private readonly bool isActive;
    private readonly bool isPaymentTerminal;

    public DriveThruLogic(CashTypes cashType)
    {
      // Both drive-through cash types enable the mode; only HolesIsInDriveThru also counts as a
      // payment terminal.
      isActive = (cashType == CashTypes.DT_WithCashRegister) || (cashType == CashTypes.DT_WithoutCashRegister);
      isPaymentTerminal = (cashType == CashTypes.DT_WithCashRegister);
    }

    /// <summary>
    /// Работа в авто(АВТО)
    /// true - работает в авто(АВТО)
    /// false - работает стандартный режим
    /// </summary>
    public bool IsActive()
    {
        return isActive;
    }

    /// <summary>
    /// Работа в авто c оплатой(АВТО)
    /// true - работает в авто с оплатой
    /// false - работает стандартный режим
    /// </summary>
    public bool IsPaymentTerminal()
    {
        return isPaymentTerminal;
    }
  }
}
