/*
 * Empty payload for the input-action messages; Copy has nothing to transfer.
 */
namespace ComponentsLightning.Data
{
    internal class InputActionToBuffer : BaseData
    {
        public override void Copy(BaseData baseData)
        {
        }
    }
}
