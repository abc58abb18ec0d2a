/*
 * Holds an employee's tab number, names, description and a list of text lines.
 */
using System.Collections.Generic;

namespace POS.Models.Interfaces;

public interface IEmployeeFoodInfo
{
    string TabNumber { get; set; }
    string Pbo { get; set; }
    string SurName { get; set; }
    string Name { get; set; }
    string Description { get; set; }
    List<string> Lines { get; set; } 
}
