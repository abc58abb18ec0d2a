/*
 * Declares no members beyond those of the base data type.
 */
namespace InterComponentContracts.Datas
{
    public class WaitCustomDataServiceData : ComponentBase.Data
    {

    }
}
