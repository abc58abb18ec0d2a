using System;

namespace ComponentsLightning;

/// <summary>
/// Класс входных параметров, действия, которые перенаминовываются Буферным UI при отправке
/// </summary>
public class Input
{
    /// <summary>
    /// Guid операции для контроля очерёдности входных действий
    /// </summary>
    public Guid actionGuid { get; set; }
}

public class GraphicInitialized : Input;

public class GraphicClosing : Input;

public class NormalWindowInput : Input
{
    public ReceiptInput receiptInput;
    public UnderReceiptInput underInput;
    public AboveBlockInput aboveInput;
    public BlockInput blockInput;
}

public class ReceiptInput //Класс входных параметров для кнопок из поля ReceiptArea
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class UnderReceiptInput //Класс входных параметров для кнопок из поля UnderReceiptArea
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class PopWindowInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class ChoiceWindowInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class PinWindowInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class PaymentWaitInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class ProcessWaitInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class EmployeeTabNumberWindowInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class ErrorWindowInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class ReportWindowInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class ProgressWindowInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class DriveThruWindowInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class MobileOrderWindowInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class PingWindowInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class ProductInfoInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class KitchenListInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class AboveBlockInput //Класс входных параметров для кнопок из поля AboveBlock
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class Buttons10Input : AboveBlockInput //Класс входных параметров для кнопок из поля Buttons10
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public new string buttonId = string.Empty;
}

public class Block10X12Input : BlockInput; //Класс входных параметров для кнопок из поля Block10X12

public class BlockInput //Класс входных параметров для кнопок из поля Block
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}

public class ExpiredKitchenOrdersInput : Input
{
    /// <summary>
    /// ID кнопки на экране
    /// </summary>
    public string buttonId = string.Empty;
}
