/*
 * Carries a stop-list check, which starts null.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    public class InitialDataInfo : IInitialDataInfo
    {
        public ICheckInfo StopList { get; set; }
    }
}
