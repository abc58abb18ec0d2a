namespace POS.ViewModels.Interfaces.Kitchen;

public interface IExpiredKitchenOrderFactory
{
    /// <summary>
    /// Returns a row view model whose values are set through Fill.
    /// </summary>
    IExpiredKitchenOrderViewModel Create();
}
