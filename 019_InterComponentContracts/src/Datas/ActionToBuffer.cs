/*
 * Carries one serialized action string, empty by default; Copy overwrites it from another
 * ActionToBuffer instance.
 */
namespace InterComponentContracts.Datas
{
    public class ActionToBuffer : ComponentBase.Data
    {
        public string serializedAction = string.Empty;

        public override void Copy(ComponentBase.Data data)
        {
            this.serializedAction = ((ActionToBuffer)data).serializedAction;
        }
    }
}
