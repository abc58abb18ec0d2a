/*
 * Payload base type whose Copy does nothing unless a subclass overrides it.
 */
namespace ComponentsLightning;

public class BaseData
{
    public virtual void Copy(BaseData baseData) {}
}
