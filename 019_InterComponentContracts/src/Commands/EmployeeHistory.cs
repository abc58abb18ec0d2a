using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// The orders written off to an employee, by the employee's personnel number.
    /// </summary>
    public class EmployeeHistory : IPluginCommand
    {
        public EmployeeHistory(string tabNum)
        {
            TabNum = tabNum;
        }

        public string TabNum { get; }
    }
}
