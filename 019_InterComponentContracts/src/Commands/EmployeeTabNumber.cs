/*
 * Mutable command whose only field is a settable TabNum string, which is null until assigned.
 */
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    public class EmployeeTabNumber : IPluginCommand
    {
        public string TabNum { get; set; }
    }
}
