/*
 * Receiving side of a message, where Read is an empty hook for subclasses.
 */
namespace ComponentsLightning;

internal class InputMessage(Component component) : Message(component)
{
    public virtual void Read()
    {
        //Переопределить при необходимости
    }
}
