namespace InterComponentContracts.Datas
{
    /// <summary>
    /// Данные старта классификатора ввода 
    /// </summary>
    public class StartInputReceiverData : ComponentBase.Data
    {

    }
}
