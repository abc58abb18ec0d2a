/*
 * Empty event arguments for RestartRequired; the event carries no data beyond its type.
 */
using System;

namespace Entities.Events
{
    public class ApplicationRestartRequiredEvent : EventArgs
    {
    }
}
