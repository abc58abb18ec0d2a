/*
 * Three plugin commands with no data; each type by itself selects the requested time-recorder
 * action.
 */
namespace InterComponentContracts.Commands
{
    public class TimeRecorder: Interfaces.IPluginCommand
    {
    }

    public class TimeRecorderCountAttendances : Interfaces.IPluginCommand
    {
    }

    public class TimeRecorderUpdateEmployees : Interfaces.IPluginCommand
    {
    }
}
