/*
 * Payload for a view update holding window state, error text and serialized load state; Copy takes
 * all three from another ViewBaseData.
 */
namespace ComponentsLightning.Data;

class ViewBaseData : BaseData
{  
    /// <summary>
    /// Not set in the constructor, so it starts at the enum's first member, Progress.
    /// </summary>
    public WindowState windowState;
    public string errorMsg;
    public string loadStateSerialized;

    public ViewBaseData()
    {
        this.errorMsg = string.Empty;
        this.loadStateSerialized = string.Empty;
    }
    public override void Copy(BaseData baseData)
    {
        this.windowState = ((ViewBaseData)baseData).windowState;
        this.errorMsg = ((ViewBaseData)baseData).errorMsg;
        this.loadStateSerialized = ((ViewBaseData)baseData).loadStateSerialized;
    }
}
