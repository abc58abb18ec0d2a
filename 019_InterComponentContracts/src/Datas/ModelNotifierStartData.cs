namespace InterComponentContracts.Datas
{
    /// <summary>
    /// Данные старта нотификатора калькуляций модели
    /// </summary>
    public class ModelNotifierStartData : ComponentBase.Data
    {

    }
}
