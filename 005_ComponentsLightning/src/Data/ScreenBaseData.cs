/*
 * Payload holding one screen text, which starts empty and is copied from another ScreenBaseData.
 */
namespace ComponentsLightning.Data;

class ScreenBaseData : BaseData
{
    public string ScreenContent = string.Empty;

    public override void Copy(BaseData baseData)
    {
        ScreenContent = ((ScreenBaseData)baseData).ScreenContent;
    }
}
