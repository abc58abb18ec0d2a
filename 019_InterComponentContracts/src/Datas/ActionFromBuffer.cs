/*
 * Carries one serialized action string; Copy takes it from another ActionFromBuffer and throws for
 * any other type.
 */
namespace InterComponentContracts.Datas
{
    public class ActionFromBuffer : ComponentBase.Data
    {
        public string serializedAction = string.Empty;

        public override void Copy(ComponentBase.Data data)
        {
            this.serializedAction = ((ActionFromBuffer)data).serializedAction;
        }
    }
}
