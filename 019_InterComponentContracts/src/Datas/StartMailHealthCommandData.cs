namespace InterComponentContracts.Datas
{
    /// <summary>
    /// Данные старта контроллера почтовых проверок
    /// </summary>
    public class StartMailHealthCommandData : ComponentBase.Data
    {

    }
}
