/*
 * Carries one serialized input string, empty by default; Copy overwrites it from another
 * InputData.
 */
namespace InterComponentContracts.Datas
{
    public class InputData : ComponentBase.Data
    {
        public string serializedInput = string.Empty;

        public override void Copy(ComponentBase.Data data)
        {
            this.serializedInput = ((InputData)data).serializedInput;
        }
    }
}
