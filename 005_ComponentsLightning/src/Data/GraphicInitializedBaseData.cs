/*
 * Empty payload for the graphic-initialized messages; Copy has nothing to transfer.
 */
namespace ComponentsLightning.Data
{
    internal class GraphicInitializedBaseData : BaseData
    {
        public override void Copy(BaseData baseData)
        {
        }
    }
}
