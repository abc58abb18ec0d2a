/*
 * Message tied to the component that owns it; condition caches the result of CalculateCondition,
 * which returns false by default, and BaseData starts as a plain BaseData.
 */
namespace ComponentsLightning;

public class Message
{
    public bool condition;
    public BaseData BaseData;
    public Component component;

    public Message(Component component)
    {
        condition = false;
        BaseData = new BaseData();
        this.component = component;
    }

    public virtual void Work() {} //Переопределить при необходимости

    public virtual bool CalculateCondition() //Переопределить при необходимости
    {
        return false;
    }
}
