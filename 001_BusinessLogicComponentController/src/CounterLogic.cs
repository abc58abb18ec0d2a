using Entities.Enums;

namespace BusinessLogicComponent.Controller
{
  /// <summary>
  /// Класс логики для работы официанта у стойки (Пекарня)
  /// </summary>
  public class CounterLogic
  {
    private readonly bool isActive;
    private readonly bool isPaymentTerminal;

    public CounterLogic(CashTypes cashType)
    {
      // Both bakery cash types enable counter mode; only the one with payment EC also enables the
      // payment terminal.
      isActive = (cashType == CashTypes.Counter_WithCashRegister) || (cashType == CashTypes.Counter_WithoutCashRegister);
      isPaymentTerminal = (cashType == CashTypes.Counter_WithCashRegister);
    }

    /// <summary>
    /// Работа у стойки(Пекарня)
    /// true - работает у стойки(Пекарня)
    /// false - работает стандартный режим
    /// </summary>
    public bool IsActive()
    {
        return isActive;
    }

    /// <summary>
    /// Работа у стойки c оплатой(Пекарня)
    /// true - работает с оплатой
    /// false - работает без оплаты
    /// </summary>
    public bool IsPaymentTerminal()
    {
        return isPaymentTerminal;
    }
  }
}
