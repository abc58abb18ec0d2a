
/*
 * Carries the stop list as a check info.
 */
namespace POS.Models.Interfaces;

public interface IInitialDataInfo
{
    ICheckInfo StopList { get; set; }
}
