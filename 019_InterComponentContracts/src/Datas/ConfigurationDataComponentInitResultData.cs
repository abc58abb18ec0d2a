/*
 * Inherits the init-success flag and Copy, adding no members of its own.
 */
namespace InterComponentContracts.Datas
{
    public class ConfigurationDataComponentInitResultData : ComponentInitResultData
    {
    }
}
