namespace InterComponentContracts.Datas
{
    /// <summary>
    /// Данные старта инициализации контроллера
    /// </summary>
    public class StartInitModelData : ComponentBase.Data
    {

    }
}
