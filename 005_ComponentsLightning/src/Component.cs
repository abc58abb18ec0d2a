/*
 * Base for components that holds the component's messages and either recomputes or clears each
 * message's cached condition flag, which callers read to decide which message may run next.
 */
using System.Collections.Generic;

namespace ComponentsLightning;

public class Component
{
    public List<Message> messages;

    public Component()
    {
        messages = new List<Message>();
    }

    public virtual void Init()
    {
        //Переопределить при необходимости
    }

    public void CalculateConditions()
    {
        foreach (Message currentMessage in messages)
        {
            currentMessage.condition = currentMessage.CalculateCondition();
        }
    }

    public void ClearConditions()
    {
        foreach (Message currentMessage in messages)
        {
            currentMessage.condition = false;
        }
    }
}
