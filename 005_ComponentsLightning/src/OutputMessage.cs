/*
 * Sending side of a message, where Write is an empty hook for subclasses.
 */
namespace ComponentsLightning;

internal class OutputMessage(Component component) : Message(component)
{
    public virtual void Write()
    {
        //Переопределить при необходимости
    }
}
