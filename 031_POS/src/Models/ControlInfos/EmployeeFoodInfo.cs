/*
 * Stores one employee's record for a food view, set entirely from constructor arguments.
 */
using POS.Models.Interfaces;
using System.Collections.Generic;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IEmployeeFoodInfo"/>
    public class EmployeeFoodInfo : IEmployeeFoodInfo
    {
        public string TabNumber { get; set; }
        public string Pbo { get; set; }
        public string SurName { get; set; }
        public string Name { get; set; }

        public string Description { get; set; }

        public List<string> Lines { get; set; }

        /// <summary>
        /// Values are stored as given, with no checks for null or empty. The list is kept by
        /// reference, so later changes the caller makes to it show through Lines.
        /// </summary>
        public EmployeeFoodInfo( string tabNumber, string pbo, string sname, string name, string description, List<string> lines ) : base()
        {
            TabNumber = tabNumber;
            Pbo = pbo;
            SurName = sname;
            Name = name;
            Description = description;
            Lines = lines;
        }
    }
}
