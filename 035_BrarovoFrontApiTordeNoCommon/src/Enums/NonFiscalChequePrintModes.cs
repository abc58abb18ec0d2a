namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Режимы печати чека
    /// </summary>
    public enum NonFiscalChequePrintModes
    {
        /// <summary>Стандартная печать без доп опций</summary>
        Print = 0,
        /// <summary>Печать с выносом на электронные чеки (для Я.Плюс)</summary>
        PrintReceiptCheque = 1,
        /// <summary>Выбросить ошибку - для упрощения построения логики вызывающего кода</summary>
        ThrowErrorOnPrint = 2
    }
}
